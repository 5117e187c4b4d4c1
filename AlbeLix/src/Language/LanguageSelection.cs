namespace AlbeLix.Language
{
    /// <summary>
    /// The languages the products ship, named "Name [culture]" as in the language files.
    /// </summary>
    public class LanguageSelection
    {
        public static readonly string[] possibleLanguages = { "English [en]", "German [de]" };

        /// <summary>
        /// The culture code between the brackets: "German [de]" gives "de". Null or empty when the
        /// name has no brackets.
        /// </summary>
        public static string ExtractCulture(string languageName)
        {
            if (string.IsNullOrEmpty(languageName))
            {
                return null;
            }
            int start = languageName.LastIndexOf('[');
            int end = languageName.LastIndexOf(']');
            if (start < 0 || end < start)
            {
                return null;
            }
            return languageName.Substring(start + 1, end - start - 1).Trim();
        }
    }
}
