using System;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;

namespace AlbeLix.Internet
{
    public class InternetTools
    {
        /// <summary>
        /// Domains of throwaway mail services.
        /// </summary>
        public static readonly string[] SpamDomains =
        {
            "mailinator.com", "trashmail.com", "trashmail.de", "wegwerfmail.de", "spambog.com",
            "10minutemail.com", "guerrillamail.com", "yopmail.com", "sofort-mail.de", "einrot.com"
        };

        static readonly Regex EmailRegex = new Regex
            (@"^[A-Za-z0-9._%+-]+@[A-Za-z0-9-]+(\.[A-Za-z0-9-]+)*\.[A-Za-z]{2,}$");

        /// <summary>
        /// True when email has the form of an email address; null or empty is not valid.
        /// </summary>
        public static bool IsEmailValidRegex(string email)
        {
            return !string.IsNullOrEmpty(email) && EmailRegex.IsMatch(email);
        }

        /// <summary>
        /// True when email is at a throwaway-mail domain.
        /// </summary>
        public static bool IsEmailSpam(string email)
        {
            if (string.IsNullOrEmpty(email) || !email.Contains("@"))
            {
                return false;
            }
            string domain = email.Substring(email.LastIndexOf('@') + 1).ToLowerInvariant();
            return SpamDomains.Any(d => domain == d || domain.EndsWith("." + d));
        }

        public static bool IsEmailValid(string email)
        {
            return IsEmailValidRegex(email) && !IsEmailSpam(email);
        }

        /// <summary>
        /// The body of an HTTP GET of url, or null when it fails (no connection, server error).
        /// </summary>
        public static string DownloadURL(string url)
        {
            try
            {
                using (WebClient client = new WebClient())
                {
                    client.Encoding = Encoding.UTF8;
                    return client.DownloadString(url);
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Opens url in the user's browser.
        /// </summary>
        public static void OpenURL(string url)
        {
            try
            {
                Process.Start(url);
            }
            catch (Exception)
            {
                // NOP: no browser to open it with
            }
        }
    }
}
