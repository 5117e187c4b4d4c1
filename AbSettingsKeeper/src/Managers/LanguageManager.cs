using AlbeLix.Language;

namespace AbSettingsKeeper.Managers
{
    /// <summary>
    /// The application's language choice, kept by its SettingsKeeper.
    /// </summary>
    public class LanguageManager
    {
        public static LanguageManager Instance { get; private set; }

        readonly SettingsKeeper settingsKeeper;

        LanguageManager(SettingsKeeper settingsKeeper)
        {
            this.settingsKeeper = settingsKeeper;
        }

        public static void InitializeLanguageManager(SettingsKeeper settingsKeeper)
        {
            Instance = new LanguageManager(settingsKeeper);
        }

        /// <summary>
        /// The names of the supported languages, e.g. "German [de]".
        /// </summary>
        public string[] GetSupportedLanguages()
        {
            return LanguageSelection.possibleLanguages;
        }
    }
}
