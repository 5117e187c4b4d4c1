/*
 * Static helpers shared across the app. They build version and affiliate strings from the
 * application settings, convert enums, walk up the WPF logical and visual trees, log while keeping
 * the last 50 lines in memory, report bugs and look up languages. Language lookup goes through an
 * AbFlexTrans instance built from the current directory when the class is initialised. SetLanguage
 * must run before Language returns anything non-null. ReportBug passes the in-memory history to
 * the bug reporter and then kills the process.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Media;
using System.Diagnostics;
using System.Linq;
using AbFlexTrans;
using AlbeLix.Enums;
using Schirmfotouploader.Properties;
using Schirmfotouploader;

namespace ThisApp
{
    class AppHelpers
    {
        public const string Whitespace = " ";
        public const string Comma = ",";
        public const string Colon = ":";
        public const string Semicolon = ";";
        public const string Seperator = " - ";

        public static float VersionFloat
        {
            // The version is parsed with en-US number format, so "1.5" reads as 1.5 under any user
            // locale. A value with two dots, such as "1.2.3", makes float.Parse throw.
            get { return float.Parse(AppSettings.AppVersion, new CultureInfo("en-US").NumberFormat); }
        }

        static string affiliate;
        public static string Affiliate
        {
            get
            {
                // Override affiliate if user applies a custom setting
                if (!String.IsNullOrEmpty(AppSettings.OverrideAffiliate))
                {
                    affiliate = AppSettings.OverrideAffiliate;
                }
                else
                {
                    // Without an override, the result is AppName followed by the enum name of the
                    // license type, joined by plain concatenation. It is recomputed on every read.
                    affiliate = AppSettings.AppName + LicenseType;
                }

                return affiliate;
            }
        }

        public static string VersionInfo
        {
            get
            {
                // When a revision is set, the version is followed by the build number, revision
                // and build ID, separated by commas. Otherwise the bare version is returned.
                if (!String.IsNullOrEmpty(AppSettings.HudsonSVNRevision))
                {
                    return string.Format("Version {0},{1},{2},{3}",
                        AppSettings.AppVersion, AppSettings.HudsonBuildNumber, AppSettings.HudsonSVNRevision, AppSettings.HudsonBuildID);
                }
                return AppSettings.AppVersion;
            }
        }

        public static T StringToEnum<T>(string enumString)
        {
            return (T)Enum.Parse(typeof(T), enumString);
        }

        public static string EnumToString<T>(T enumobject)
        {
            return Enum.GetName(typeof(T), enumobject);
        }

        /// <summary>
        /// Climbs one level per recursive call and returns the nearest ancestor of type T, never
        /// the child itself. Returns null when the tree ends without a match.
        /// </summary>
        public static T TryFindParent<T>(DependencyObject child)
            where T : DependencyObject
        {
            //get parent item
            DependencyObject parentObject = GetParentObject(child);

            //we've reached the end of the tree
            if (parentObject == null) return null;

            //check if the parent matches the type we're looking for
            T parent = parentObject as T;
            if (parent != null) {
                return parent;
            }
            else {
                //use recursion to proceed with next level
                return TryFindParent<T>(parentObject);
            }
        }

        /// <summary>
        /// For content elements, the content parent is tried before the logical Parent. For
        /// framework elements the logical Parent comes first. Anything else, or a framework element
        /// without a logical parent, falls back to the visual parent.
        /// </summary>
        public static DependencyObject GetParentObject(DependencyObject child)
        {
            if (child == null) return null;
            ContentElement contentElement = child as ContentElement;

            if (contentElement != null)
            {
                DependencyObject parent = ContentOperations.GetParent(contentElement);
                if (parent != null) return parent;

                FrameworkContentElement fce = contentElement as FrameworkContentElement;
                return fce != null ? fce.Parent : null;
            }

            FrameworkElement frameworkElement = child as FrameworkElement;
            if (frameworkElement != null)
            {
                DependencyObject parent = frameworkElement.Parent;
                if (parent != null)
                    return parent;
            }
            return VisualTreeHelper.GetParent(child);
        }

        public static Queue<string> LogHistory = new Queue<string>();

        public static void WriteLog(string s)
        {
            if(Log.Logger != null)
            {
                Log.Logger.Debug(s);
            }

            // Keeps at most 50 entries: when 50 are already queued, the oldest is dropped before
            // the new one is added.
            if(LogHistory.Count > 49)
            {
                LogHistory.Dequeue();
            }
            LogHistory.Enqueue(s);
        }
        
        public static void WriteFormattedLog(string format, params string[] parameters)
        {
            string line = string.Format(format, parameters);
            WriteLog(line);
        }

        /// <summary>
        /// The version line is logged first so it lands in the copied history. The exception text
        /// is logged after the copy, so it reaches the logger but not LogLinesToAdd.
        /// </summary>
        internal static void ReportBug(Exception ex)
        {
            WriteLog(AppHelpers.VersionInfo);
            App.BugReporter.LogLinesToAdd = new List<string>(LogHistory);
            App.BugReporter.Show(ex);
            ThisApp.AppHelpers.WriteLog(ex.ToString());
            Process.GetCurrentProcess().Kill();
        }

        public static LicenseTypeEnum LicenseType
        {
            get { return App.LicenseType; }
        }

        public static Schirmfotouploader.Properties.Settings AppSettings
        {
            get { return Schirmfotouploader.Properties.Settings.Default; }
        }



        private static AbFlexTrans.AbFlexTrans m_aft = new AbFlexTrans.AbFlexTrans(System.IO.Directory.GetCurrentDirectory());

        private static LanguageInfo s_language = null;

        /// <summary>
        /// Falls back to the entry named "German [de]" when the name matches nothing. Returns false
        /// only when neither is found, which leaves Language null.
        /// </summary>
        public static bool SetLanguage(string name)
        {
            s_language = GetLanguages(name);

            // if language not found, give German a try...
            if (s_language == null)
            {
                s_language = GetLanguages("German [de]");
            }

            return (s_language!=null);
        }

        public static LanguageInfo Language
        {

            get
            {
                return s_language;
            }
        }



        /// <summary>
        /// Names are compared exactly. With duplicate names the last match wins, because the loop
        /// never breaks.
        /// </summary>
        public static LanguageInfo GetLanguages(string languagename)
        {
            LanguageInfo li = null;
            LanguageInfo[] all = m_aft.AllLanguages.ToArray();
            foreach (LanguageInfo t in all)
            {
                if (t.LanguageName == languagename)
                {
                    li = t;
                }
            }

            return li;
        } // end call



        public static LanguageInfo[] GetLanguages()
        {
            return m_aft.AllLanguages.ToArray();
        }
    }
}
