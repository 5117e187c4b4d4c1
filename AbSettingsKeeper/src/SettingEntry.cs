using System;
using System.Globalization;

namespace AbSettingsKeeper
{
    /// <summary>
    /// One stored setting: its key, its group and its value as text.
    /// </summary>
    public class SettingEntry
    {
        public string Key { get; set; }
        public string Group { get; set; }
        public string Value { get; set; }

        /// <summary>
        /// The value as a date, or null when it is not one.
        /// </summary>
        public DateTime? DateValue
        {
            get
            {
                DateTime date;
                if (DateTime.TryParseExact(Value, "o", CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out date))
                {
                    return date;
                }
                return null;
            }
        }
    }
}
