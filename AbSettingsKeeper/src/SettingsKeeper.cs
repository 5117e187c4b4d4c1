using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using AbSettingsKeeper.Managers;

namespace AbSettingsKeeper
{
    /// <summary>
    /// Keeps an application's settings in one file in LocalAppData's Obrotia folder
    /// ("appName.settings", a line "group TAB key TAB value" each); a new SettingsKeeper for the
    /// same app reads what an earlier one wrote.
    /// </summary>
    public class SettingsKeeper
    {
        readonly bool persistent;
        readonly string path;
        readonly List<SettingEntry> entries = new List<SettingEntry>();

        public string AppName { get; private set; }

        /// <param name="persistent">true: the entries are read from and written to the settings
        /// file; false: they live in memory only</param>
        public SettingsKeeper(ManagerType type, string appName, bool persistent)
        {
            AppName = appName;
            this.persistent = persistent;
            path = Path.Combine(Path.Combine(Environment.GetEnvironmentVariable("LocalAppData") ?? "", "Obrotia"),
                appName + ".settings");
            if (persistent)
            {
                // The Obrotia folder also holds the user data file, so it is made here.
                Directory.CreateDirectory(Path.GetDirectoryName(path));
            }
            if (persistent && File.Exists(path))
            {
                foreach (string line in File.ReadAllLines(path, Encoding.UTF8))
                {
                    string[] parts = line.Split(new[] { '\t' }, 3);
                    if (parts.Length == 3)
                    {
                        entries.Add(new SettingEntry { Group = parts[0], Key = parts[1], Value = parts[2] });
                    }
                }
            }
        }

        /// <summary>
        /// The entry of key in any group, or null.
        /// </summary>
        public SettingEntry GetEntry(string key)
        {
            return entries.FirstOrDefault(e => e.Key == key);
        }

        /// <summary>
        /// The entry of key in group, or null.
        /// </summary>
        public SettingEntry GetEntry(string key, string group)
        {
            return entries.FirstOrDefault(e => e.Key == key && e.Group == group);
        }

        public void SetEntry(string key, string group, string value)
        {
            SettingEntry entry = GetEntry(key, group);
            if (entry == null)
            {
                entries.Add(new SettingEntry { Key = key, Group = group, Value = value });
            }
            else
            {
                entry.Value = value;
            }
            Save();
        }

        /// <summary>
        /// Stores value in the default group; a DateTime is kept so that DateValue reads it back.
        /// </summary>
        public void SetEntry(string key, object value)
        {
            string text = value is DateTime
                ? ((DateTime)value).ToString("o", CultureInfo.InvariantCulture)
                : Convert.ToString(value, CultureInfo.InvariantCulture);
            SetEntry(key, string.Empty, text);
        }

        /// <summary>
        /// Removes key from every group.
        /// </summary>
        public void RemoveEntry(string key)
        {
            entries.RemoveAll(e => e.Key == key);
            Save();
        }

        void Save()
        {
            if (!persistent)
            {
                return;
            }
            File.WriteAllLines(path, entries.Select(e => e.Group + "\t" + e.Key + "\t" + e.Value), new UTF8Encoding(false));
        }
    }
}
