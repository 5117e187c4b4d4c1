/*
 * Holds the UI texts as public string properties and fills them from the current AbFlexTrans
 * language. When the language lacks a key, each property falls back to its DefaultValue or German
 * attribute text. Load matches the language's entries to property names by reflection, then raises
 * PropertyChanged for every property so bindings refresh. The language checks read
 * AppHelpers.Language, so SetLanguage should have run before loading. WriteLanguageFiles works the
 * other way, pushing the attribute texts into the default and German language files.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using AbFlexTrans;
using AbSettingsKeeper;
using AlbeLix.Enums;
using Schirmfotouploader.Properties;
using AbSettingsKeeper.Managers;
using Schirmfotouploader;

using System.Reflection;
using System.Collections.Generic;


using ThisApp.Utils;
namespace ThisApp
{
    public class Language : INotifyPropertyChanged
    {

        /// <summary>
        /// The German text is used when the current language is German and the DefaultValue text
        /// otherwise. Both are only fallbacks for keys the loaded language lacks, and they are the
        /// source WriteLanguageFiles writes out.
        /// </summary>
        [DefaultValue("Schirmfoto")]
        [German("Schirmfoto")]
        public string Title { get; set; }

        [DefaultValue("Your image is online at:")]
        [German("Ihre Foto ist gespeichert unter:")]
        public string Info { get; set; }

        [German("Foto wird hochgeladen.")]
        [DefaultValue("Uploading image.")]
        public string Uploading { get; set; }

        [German("Bild im Browser öffnen")]
        [DefaultValue("show this image in your browser")]
        public string OpenInBrowser { get; set; }

        [DefaultValue("share image via Email")]
        [German("Bild per Email verschicken")]
        public string ShareMail { get; set; }

        [German("Bild über Twitter teilen")]
        [DefaultValue("share image via Twitter")]
        public string ShareTwitter { get; set; }

        [German("Bild über Facebook teilen")]
        [DefaultValue("share image via Facebook")]
        public string ShareFacebook { get; set; }

        [German("URL in Zwichenablage kopieren")]
        [DefaultValue("copy URL to clipboard")]
        public string CopyToClipboard { get; set; }

        /// <summary>
        /// The choice between the German and the general link depends on IsGerman. Any exception
        /// while reading settings yields an empty string.
        /// </summary>
        public string GetBuyLink()
        {
            try
            {
                if (IsGerman())
                {
                    return Settings.Default.BuyLink_de;
                }
                return Settings.Default.BuyLink_all;
            }
            catch (Exception)
            {
                return String.Empty;
            }
        }

        /// <summary>
        /// Follows the same rule as GetBuyLink, with the German or English website setting and an
        /// empty string on any exception.
        /// </summary>
        public string GetWebsite()
        {
            try
            {
                if (IsGerman())
                {
                    return Settings.Default.AppWebSite_de;
                }
                return Settings.Default.AppWebSite_en;
            }
            catch (Exception)
            {
                return String.Empty;
            }
        }

        /// <summary>
        /// Names of all public instance properties drive Load, the fallback and the change
        /// notifications. These are the eight text properties; VersionInfo and LanguageInfo are
        /// methods and Instance is static, so none of them is included.
        /// </summary>
        private string[] m_properties = (from item
                                            in typeof(Language).GetProperties(BindingFlags.Instance | BindingFlags.Public)
                                         select item.Name).ToArray();

        /// <summary>
        /// Load fails when no language is set, and that failure is swallowed, leaving the
        /// properties null. The new object then replaces any shared instance, so Instance returns
        /// the last Language constructed.
        /// </summary>
        public Language()
        {
            try
            {
                this.Load();
            }
            catch { }
            _instance = this;
        }

        private static Language _instance;

        public static Language Instance
        {
            get
            {
                // Created lazily on first access. Because the constructor also assigns _instance,
                // a later explicit new Language() changes what Instance returns.
                return _instance ?? (_instance = new Language());
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void NotifyPropertyChanged(String info)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }

        public string VersionInfo()
        {
            return AppHelpers.VersionInfo;
        }

        public LanguageInfo LanguageInfo()
        {
            return AppHelpers.Language;
        }

        public bool IsEnglish()
        {
            // The whole culture name is compared, so a culture name such as "en-US" would
            // lowercase to "en-us" and count as neither English nor German. It would then take the
            // DefaultValue fallbacks.
            return !string.IsNullOrEmpty(GetLanguageShortLettersLowercase()) && GetLanguageShortLettersLowercase() == "en";
        }
        public bool IsGerman()
        {
            return !string.IsNullOrEmpty(GetLanguageShortLettersLowercase()) && GetLanguageShortLettersLowercase() == "de";      
        }
        public string GetLanguageShortLettersLowercase()
        {
            // Null when no language is set. IsEnglish and IsGerman then return false, so fallbacks
            // use the DefaultValue text.
            if (AppHelpers.Language == null) return null;
             return AppHelpers.Language.LanguageCultureName.ToLower();
        }
        
        private void allPropertyChanged()
        {
            foreach (string info in m_properties)
                NotifyPropertyChanged(info);
        }

        public void Load()
        {
            // Throws when AppHelpers.Language is null; the constructor catches that. A key present
            // in the language sets the property even when its text is empty. Missing keys take the
            // attribute fallback instead.
            var langValues = AppHelpers.Language.GetAllEntries();

            foreach (string tag in m_properties)
            {
                if (langValues.ContainsKey(tag))
                {
                    var property = typeof(Language).GetProperty(tag);
                    property.SetValue(this, langValues[tag], null);
                }
                else ExecutePropertySetterViaReflection(tag);
            }

            // Every property name is raised, not only the changed ones, so bound views re-read all
            // texts.
            allPropertyChanged();
        }
        

        /// <summary>
        /// Reaches the same result by reading one entry per key. Properties with neither attribute
        /// are skipped, and an empty or missing entry triggers the attribute fallback. A null
        /// reference is logged and falls back for the current tag, but the remaining tags of that
        /// pass are not read.
        /// </summary>
        public void Load_alt()
        {
            string tag = string.Empty;

            try
            {
                foreach (var value in m_properties)
                {
                    tag = value;

                    if (typeof(Language).GetProperty(tag).PropertyType != typeof(string)) continue;

                    object[] attribDefValue = typeof(Language).GetProperty(tag).GetCustomAttributes(typeof(DefaultValueAttribute), false);
                    object[] attribGerValue = typeof(Language).GetProperty(tag).GetCustomAttributes(typeof(GermanAttribute), false);

                    if (attribDefValue.Length == 0 && attribGerValue.Length == 0) continue;

                    var currentPropertyInfo = typeof(Language).GetProperty(tag);
                    var currentValue = string.Empty;
                    if (AppHelpers.Language != null)
                    {
                        currentValue = AppHelpers.Language.GetEntry(tag);
                    }

                    currentPropertyInfo.SetValue(this, currentValue, null);

                    if (string.IsNullOrEmpty(currentValue))
                    {
                        ExecutePropertySetterViaReflection(tag);
                    }

                    tag = string.Empty;
                }

            }
            catch (NullReferenceException ex)
            {
                ThisApp.AppHelpers.WriteLog("The value Settings.DevelopmentPath might not be set correctly,");
                ThisApp.AppHelpers.WriteLog(" or you have a string not defined in your default.lang file, or via an Attribute");
                ThisApp.AppHelpers.WriteLog(ex.Message);
                ThisApp.AppHelpers.WriteLog(ex.StackTrace);
                ExecutePropertySetterViaReflection(tag);
            }

            allPropertyChanged();
        }

        /// <summary>
        /// Under German the German attribute text is chosen, otherwise the DefaultValue text.
        /// Example: Title under German becomes "Schirmfoto", Info under English becomes "Your image
        /// is online at:", and each assignment logs a line. A property lacking the chosen attribute
        /// gets an empty string, so nothing is assigned and its current value stays.
        /// </summary>
        private void ExecutePropertySetterViaReflection(string propertyName)
        {
            var attribDefValue = typeof(Language).GetProperty(propertyName).GetCustomAttributes(typeof(DefaultValueAttribute), false);
            var attribGerValue = typeof(Language).GetProperty(propertyName).GetCustomAttributes(typeof(GermanAttribute), false);

            var defaultValue = string.Empty;
            var germanValue = string.Empty;

            if (attribDefValue.Length == 1)
            {
                var md = (DefaultValueAttribute)attribDefValue[0];
                defaultValue = null != md ? (string)md.Value : string.Empty;
            }

            if (attribGerValue.Length == 1)
            {
                var gd = (GermanAttribute)attribGerValue[0];
                germanValue = null != gd ? gd.Value : defaultValue;
            }

            string valueToSet = IsGerman() ? germanValue : defaultValue;

            if (!string.IsNullOrEmpty(valueToSet))
            {
                AppHelpers.WriteLog(String.Format("PROPERTY {0} NOT SET! Replacing with DefaultValue {1}", propertyName, valueToSet));
                typeof(Language).GetProperty(propertyName).SetValue(this, valueToSet, null);
            }
        }

        /// <summary>
        /// Requires AppHelpers.Language to be set. For each writable string property it loads the
        /// current entry and substitutes the DefaultValue text when that entry is empty. It also
        /// collects DefaultValue texts for default.lang and German texts for de.lang. The language
        /// manager is initialised inside the loop, once per property. Errors are logged and
        /// rethrown, which skips the change notification.
        /// </summary>
        public void WriteLanguageFiles()
        {
            try
            {
                //several dictionaries to store the attribute-values
                var EnglishAttributeEntries = new Dictionary<string, string>();
                var GermanAttributeEntries = new Dictionary<string, string>();

                foreach (var value in m_properties)
                {
                    //Wir lesen hier alles aus der Default.lang
                    if (typeof(Language).GetProperty(value).PropertyType != typeof(string)) continue;
                    if (!typeof(Language).GetProperty(value).CanWrite) continue;

                    typeof(Language).GetProperty(value).SetValue(this, AppHelpers.Language.GetEntry(value), null);

                    LanguageManager.InitializeLanguageManager(new SettingsKeeper(ManagerType.Normal, Schirmfotouploader.Properties.Settings.Default.AppName, true));

                    LanguageManager.Instance.GetSupportedLanguages();

                    string currentStringEntry = (string)typeof(Language).GetProperty(value).GetValue(this, null);


                    object[] attribDefValue = typeof(Language).GetProperty(value).GetCustomAttributes(typeof(DefaultValueAttribute), false);
                    object[] attribGerValue = typeof(Language).GetProperty(value).GetCustomAttributes(typeof(GermanAttribute), false);

                    string newEntry = null;

                    if (attribDefValue.Length == 1)
                    {
                        DefaultValueAttribute attribData = (DefaultValueAttribute)attribDefValue[0];
                        newEntry = (string)attribData.Value;

#region Add Debug Outputs if setting is not set. Set E checked -
                        // Only properties with a DefaultValue attribute get this substitution.
                        // Those with only a German attribute keep an empty value.
                        if (string.IsNullOrEmpty(currentStringEntry))
                        {
                               AppHelpers.WriteLog(String.Format("PROPERTY {0} NOT SET! Replacing with DefaultValue {1}", value, newEntry));
                               typeof(Language).GetProperty(value).SetValue(this, newEntry, null);
                        }
#endregion
                        // Keys are property names, so Add never meets a duplicate here.
                        EnglishAttributeEntries.Add(value, newEntry);
                    }

                    if (attribGerValue.Length == 1)
                    {
                        GermanAttribute attribData = (GermanAttribute)attribGerValue[0];
                        GermanAttributeEntries.Add(value, attribData.Value);
                    }
                }
                //dann Attribut-entries löschen und überschreiben
                writeAttributeValuesToLangFiles(EnglishAttributeEntries, GermanAttributeEntries);
            }
            catch (Exception ex)
            {
                ThisApp.AppHelpers.WriteLog(ex.Message);
                throw;
            }

            allPropertyChanged();
        }

        /// <summary>
        /// Both files are read from lang under the current directory but written to ../../lang,
        /// relative to that directory. Each file is rewritten only when it exists and has collected
        /// entries. Keys ending in "immutable" or "nochange", in any case, take the attribute text
        /// only when the file has no text for them. All other keys are overwritten with the
        /// attribute text.
        /// </summary>
        private void writeAttributeValuesToLangFiles(Dictionary<string, string> EnglishAttributeEntries,
                                                       Dictionary<string, string> GermanAttributeEntries
            )
        {
            string defaultPath = System.IO.Directory.GetCurrentDirectory() + "\\lang\\default.lang";

            if (EnglishAttributeEntries.Count > 0 && System.IO.File.Exists(defaultPath))
            {
                LanguageInfo defaultL = AbFlexTrans.AbFlexTrans.LoadFromFile(defaultPath);
                foreach (var pair in EnglishAttributeEntries)
                {
                    if (pair.Key.ToLower().EndsWith("immutable") || pair.Key.ToLower().EndsWith("nochange"))
                    {
                        var entry = defaultL.GetEntry(pair.Key);
                        if (string.IsNullOrEmpty(entry))
                        {
                            defaultL.Entries.Add(pair.Key, pair.Value);
                        }
                    }
                    else
                    {
                        defaultL.Entries[pair.Key] = pair.Value;
                    }
                }

                string relativePath = @"../../lang/default.lang";
                AbFlexTrans.AbFlexTrans.WriteToFile(defaultL, relativePath);
            }

            // The German file follows the same rules, with GermanAttributeEntries as the source.
            string germanPath = System.IO.Directory.GetCurrentDirectory() + "\\lang\\de.lang";
            if (GermanAttributeEntries.Count > 0 && System.IO.File.Exists(germanPath))
            {
                LanguageInfo germanL = AbFlexTrans.AbFlexTrans.LoadFromFile(germanPath);
                foreach (var pair in GermanAttributeEntries)
                {
                    if (pair.Key.ToLower().EndsWith("immutable") || pair.Key.ToLower().EndsWith("nochange"))
                    {
                        var entry = germanL.GetEntry(pair.Key);
                        if (string.IsNullOrEmpty(entry))
                        {
                            germanL.Entries.Add(pair.Key, pair.Value);
                        }
                    }
                    else
                    {
                        germanL.Entries[pair.Key] = pair.Value;
                    }
                }

                string relativePath = @"../../lang/de.lang";
                AbFlexTrans.AbFlexTrans.WriteToFile(germanL, relativePath);

            }

        }
    } // end classLanguage
}
