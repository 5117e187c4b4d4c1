/*
 * Keeps a user's details in a password-protected zip whose single XML entry holds em, fn, ln and
 * abid elements. The loader merges that file into an AbUserInfo, keeping acceptable values already
 * set, and writes the merged result back through WriteToUserDataFile, which also replaces null
 * fields. The enum gives the outcomes of a registration mail request.
 */
using AlbeLix.Internet;
using System;
using System.IO;
using System.Security;
using System.Xml;
namespace AbLiteRegistration
{
    /// <summary>
    /// Outcome of LiteRegistrationManager.RequestRegistrationEmailWithActivationLink; the server
    /// reply, a null download or a failed regex check decides which value is returned.
    /// </summary>
    public enum RegistrationCodeQualifier
    {
        Valid,
        Invalid,
        AlreadyRegistered,
        NoInternetConnection,
        InvalidEmailAdress
    }

    public class UserInfoHelper
    {
        /// <summary>
        /// Public and static, so changing it redirects every default read, write and delete; if
        /// LocalAppData is unset, Concat treats it as empty, leaving only the fixed relative part.
        /// </summary>
        public static string DefaultPath = String.Concat
            (Environment.GetEnvironmentVariable("LocalAppData"), "\\Obrotia\\.data");

        #region User data file handling
        /// <summary>
        /// Fills the empty or invalid fields of ui with the values from the user data file
        /// and writes the result back; creates the file if it doesn't exist yet
        /// </summary>
        public static AbUserInfo SetAndReturnUserInfoFromObrotiaFolderFile
            (AbUserInfo ui = null)
        {
            // A null argument yields a new object, so the method never returns null.
            if (ui == null)
            {
                ui = new AbUserInfo();
            }

            try
            {
                string unzipped = null;
                // A missing file is created from ui with a new abid, replacing any abid the caller
                // set; unzipped then stays null, so the merge below is skipped.
                if (!File.Exists(DefaultPath))
                {
                    ui.abid = Guid.NewGuid().ToString();
                    WriteToUserDataFile(ui, DefaultPath);
                }
                else
                {
                    unzipped = SharpZipLibHelper.GetZippedTextFileAsString
                        ("ui.xml", "userdata_entries", DefaultPath);
                }

                if (!string.IsNullOrEmpty(unzipped))
                {
                    XmlDocument doc = new XmlDocument();
                    // With no resolver, LoadXml does not fetch external DTDs or entities.
                    doc.XmlResolver = null;
                    doc.LoadXml(unzipped);

                    XmlNodeList nodes = doc.GetElementsByTagName("em");
                    // Each field is taken only when its element appears exactly once; duplicated
                    // or missing elements leave the field unchanged.
                    if (nodes.Count == 1)
                    {
                        XmlNode emailNode = nodes[0];
                        if (emailNode != null)
                        {
                            // Unlike the name fields, a non-empty email is still replaced by the
                            // stored one when it fails the regex or the spam check.
                            if (string.IsNullOrEmpty(ui.email)
                                || !InternetTools.IsEmailValidRegex(ui.email)
                                || InternetTools.IsEmailSpam(ui.email))
                            {
                                ui.email = emailNode.InnerText;
                            }
                        }
                    }

                    nodes = doc.GetElementsByTagName("fn");
                    if (nodes.Count == 1)
                    {
                        XmlNode firstNameNode = nodes[0];
                        if (firstNameNode != null && string.IsNullOrEmpty(ui.firstName))
                        {
                            ui.firstName = firstNameNode.InnerText;
                        }
                    }

                    nodes = doc.GetElementsByTagName("ln");
                    if (nodes.Count == 1)
                    {
                        XmlNode lastNameNode = nodes[0];
                        if (lastNameNode != null && string.IsNullOrEmpty(ui.lastName))
                        {
                            ui.lastName = lastNameNode.InnerText;
                        }
                    }

                    nodes = doc.GetElementsByTagName("abid");
                    if (nodes.Count == 1)
                    {
                        XmlNode abidNode = nodes[0];
                        if (abidNode != null)
                        {
                            // The caller's abid wins, then the stored one, then a new GUID, so a
                            // stored id stays the same across calls unless the caller supplies
                            // one.
                            if (string.IsNullOrEmpty(ui.abid))
                            {
                                ui.abid = abidNode.InnerText;
                            }
                            if (string.IsNullOrEmpty(ui.abid))
                            {
                                ui.abid = Guid.NewGuid().ToString();
                            }
                        }
                    }

                    // Writes back only after a non-empty entry was parsed, so an empty archive
                    // entry leaves the file unchanged.
                    WriteToUserDataFile(ui, DefaultPath);
                }
            }
            catch (Exception ex)
            {
                // Any exception from reading, parsing or writing is only printed to the console,
                // and ui is returned with whatever fields were set before it.
                Console.WriteLine(ex.Message + " : " + ex.StackTrace);
            }
            return ui;
        }

        public static bool DeleteUserDataFile(string path = null)
        {
            // Null or empty falls back to DefaultPath; any exception gives false, while
            // File.Delete does not throw for a missing file, so that case gives true.
            if (string.IsNullOrEmpty(path))
            {
                path = DefaultPath;
            }

            try
            {
                File.Delete(path);
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        public static void WriteToUserDataFile(AbUserInfo ui, string path = null)
        {
            // Null fields are replaced on the caller's own object, so after this call ui holds
            // empty strings instead of nulls and always has an abid.
            if (ui.abid == null)
            {
                ui.abid = Guid.NewGuid().ToString();
            }
            if (ui.email == null)
            {
                ui.email = string.Empty;
            }
            if (ui.firstName == null)
            {
                ui.firstName = string.Empty;
            }
            if (ui.lastName == null)
            {
                ui.lastName = string.Empty;
            }

            // Escaping keeps values containing characters such as < or & well-formed; the tag
            // names must match those the loader searches for.
            string xml = String.Format
                ("<root><ui><em>{0}</em><fn>{1}</fn><ln>{2}</ln><abid>{3}</abid></ui></root>",
                SecurityElement.Escape(ui.email),
                SecurityElement.Escape(ui.firstName),
                SecurityElement.Escape(ui.lastName),
                SecurityElement.Escape(ui.abid));

            // Only null falls back to DefaultPath here; an empty string is passed on as is.
            if (path == null)
            {
                path = DefaultPath;
            }
            // The entry name and password must match the ones the loader reads with.
            SharpZipLibHelper.WriteTextToZipFile(xml, "ui.xml", "userdata_entries", path);
        }
        #endregion
    }
}
