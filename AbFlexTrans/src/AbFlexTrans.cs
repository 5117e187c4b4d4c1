/*
 * Reads an application's language files into LanguageInfo objects and writes one back out. The
 * constructor lists the *.lang files in the lang subfolder in name order and passes each to
 * LoadFromFile. LoadFromFile splits every line at its first '=' and stores the LanguageName key as
 * the name and every other key in Entries. WriteToFile writes the name line first and then one
 * line per entry in the same key=value form.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace AbFlexTrans
{
    /// <summary>
    /// Loads the language files (*.lang) of an application. A file is UTF-8 text with one
    /// "key=value" a line; the line "LanguageName=..." names the language.
    /// </summary>
    public class AbFlexTrans
    {
        const string NameKey = "LanguageName";

        public List<LanguageInfo> AllLanguages { get; private set; }

        /// <summary>
        /// Loads every language file in folder's lang subfolder.
        /// </summary>
        public AbFlexTrans(string folder)
        {
            AllLanguages = new List<LanguageInfo>();
            string langFolder = Path.Combine(folder, "lang");
            if (Directory.Exists(langFolder))
            {
                string[] files = Directory.GetFiles(langFolder, "*.lang");
                // Sorting the paths makes the order of AllLanguages follow the file names rather
                // than the order the file system returns.
                System.Array.Sort(files);
                foreach (string file in files)
                {
                    AllLanguages.Add(LoadFromFile(file));
                }
            }
        }

        public static LanguageInfo LoadFromFile(string path)
        {
            LanguageInfo languageInfo = new LanguageInfo();
            foreach (string line in File.ReadAllLines(path, Encoding.UTF8))
            {
                int split = line.IndexOf('=');
                // A line with no '=' gives -1 and a line starting with '=' gives 0 (an empty key),
                // and both are skipped.
                if (split <= 0)
                {
                    continue;
                }
                // Only the first '=' splits the line, so "a=b=c" gives key "a" and value "b=c".
                string key = line.Substring(0, split);
                string value = line.Substring(split + 1);
                if (key == NameKey)
                {
                    languageInfo.LanguageName = value;
                }
                else
                {
                    // The indexer overwrites, so when a key appears twice, the later line wins.
                    languageInfo.Entries[key] = value;
                }
            }
            return languageInfo;
        }

        public static void WriteToFile(LanguageInfo languageInfo, string path)
        {
            List<string> lines = new List<string>();
            lines.Add(NameKey + "=" + languageInfo.LanguageName);
            foreach (KeyValuePair<string, string> entry in languageInfo.Entries)
            {
                lines.Add(entry.Key + "=" + entry.Value);
            }
            // UTF8Encoding(false) writes no byte order mark.
            File.WriteAllLines(path, lines, new UTF8Encoding(false));
        }
    }
}
