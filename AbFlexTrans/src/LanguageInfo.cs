using System.Collections.Generic;
using AlbeLix.Language;

namespace AbFlexTrans
{
    /// <summary>
    /// The texts of one language: a name such as "German [de]" and its entries, key to text.
    /// </summary>
    public class LanguageInfo
    {
        public string LanguageName { get; set; }

        public Dictionary<string, string> Entries { get; private set; }

        /// <summary>
        /// The culture code of LanguageName, e.g. "de".
        /// </summary>
        public string LanguageCultureName
        {
            get { return LanguageSelection.ExtractCulture(LanguageName); }
        }

        public LanguageInfo()
        {
            Entries = new Dictionary<string, string>();
        }

        /// <summary>
        /// The text of key, or null when the language has no such entry.
        /// </summary>
        public string GetEntry(string key)
        {
            string value;
            return Entries.TryGetValue(key, out value) ? value : null;
        }

        /// <summary>
        /// The text of key with %1, %2, ... replaced by parameters[0], parameters[1], ...
        /// </summary>
        public string GetEntryWithParameter(string key, string[] parameters)
        {
            string value = GetEntry(key);
            if (value == null)
            {
                return null;
            }
            // Highest first, so %1 does not eat the start of %10.
            for (int i = parameters.Length; i >= 1; i--)
            {
                value = value.Replace("%" + i, parameters[i - 1]);
            }
            return value;
        }

        public Dictionary<string, string> GetAllEntries()
        {
            return Entries;
        }
    }
}
