/*
 * Manages lite registration of one app. A local flag in the SettingsKeeper records that
 * registration happened. The online checks (newsletter membership, earlier activation-link clicks)
 * and offline key checks set that flag once they succeed. Each online call sends one GET request
 * through InternetTools.DownloadURL and judges the reply only by its emptiness or by substrings.
 * User details come from the UserInfo property, backed by UserInfoHelper's zipped user data file.
 * Localized email feedback and URL templates come from the LanguageInfo given to the constructor.
 */
using AlbeLix.Internet;
using AbFlexTrans;
using AbLiteRegistration.Logic;
using AbSettingsKeeper;
using System;
using System.Linq;

namespace AbLiteRegistration
{
    public class LiteRegistrationManager
    {
        /// <summary>
        /// Source of localized messages and URL templates; both constructors require it to have at
        /// least one entry.
        /// </summary>
        LanguageInfo language;
        SettingsKeeper settingsKeeper;
        /// <summary>
        /// Set from settingsKeeper.AppName or from the explicit constructor argument; sent with
        /// most server requests and used as the checksum source when Register validates a key.
        /// </summary>
        string appName;
        /// <summary>
        /// Affiliate id sent with registration requests; never null or empty after construction.
        /// </summary>
        string affiliate;

        /// <summary>
        /// Backing field for UserInfo; stays null until the first read or assignment.
        /// </summary>
        AbUserInfo _userInfo;
        /// <summary>
        /// Reading while unset runs the file helper with no input, which always returns an object,
        /// so later reads reuse the cached instance. Assigning passes the new object through the
        /// same helper, so its empty fields are filled from the user data file before it is stored.
        /// </summary>
        public AbUserInfo UserInfo 
        {
            get 
            {
                if (_userInfo != null)
                    return _userInfo;
                else 
                {
                    return _userInfo = 
                        UserInfoHelper.SetAndReturnUserInfoFromObrotiaFolderFile(null);
                }
            }
            set 
            {
                _userInfo = UserInfoHelper.SetAndReturnUserInfoFromObrotiaFolderFile(value);
            }
        }
        /// <summary>
        /// Backing field for UniqueKey; empty until the first read.
        /// </summary>
        string _uniqueKey;

        /// <summary>
        /// Constructor where you define the app you register
        /// </summary>
        /// <param name="language">initialized LanguageInfo</param>
        /// <param name="settingsKeeper">initialized SettingsKeeper</param>
        /// <param name="affiliate">and your affiliate id (just passing '0' if not uncertain)</param>
        /// <exception cref="System.ApplicationException">
        /// parameter null or empty</exception>
        public LiteRegistrationManager
            (LanguageInfo language,
             SettingsKeeper settingsKeeper,
             string affiliate)
        {
            // Both constructors run the same checks in the same order, so the first failing
            // argument decides which message the exception carries.
            if (language == null || language.Entries.Count == 0)
            {
                throw new System.ApplicationException
                    ("lang parameter is null or has no entries!");
            }
            if (settingsKeeper == null)
            {
                throw new System.ApplicationException
                    ("settingKeeper parameter is null!");
            }
            if (string.IsNullOrEmpty(affiliate))
            {
                throw new System.ApplicationException
                    ("affiliate parameter is null or empty!");
            }
            // This overload takes the app name from the settings keeper, so a keeper without a
            // name is rejected here with the appName message.
            if (string.IsNullOrEmpty(settingsKeeper.AppName))
            {
                throw new System.ApplicationException
                    ("appName parameter is null or empty!");
            }
            this.language = language;
            this.settingsKeeper = settingsKeeper;
            this.appName = this.settingsKeeper.AppName;
            // Unlike the other overload, this one leaves UserInfo unloaded; the user data file is
            // read on first access.
            this.affiliate = affiliate;
        }

        /// <summary>
        /// Constructor where you define the app you register
        /// </summary>
        /// <param name="language">initialized LanguageInfo</param>
        /// <param name="settingsKeeper">initialized SettingsKeeper</param>
        /// <param name="affiliate">and your affiliate id (just passing '0' if not uncertain)</param>
        /// <param name="appName">name of application that that's registered</param>
        /// <exception cref="System.ApplicationException">
        /// parameter null or empty</exception>
        public LiteRegistrationManager
            (LanguageInfo language,
             SettingsKeeper settingsKeeper,
             string affiliate,
             string appName)
        {
            if (language == null || language.Entries.Count == 0)
            {
                throw new System.ApplicationException
                    ("lang parameter is null or has no entries!");
            }
            if (settingsKeeper == null)
            {
                throw new System.ApplicationException
                    ("settingKeeper parameter is null!");
            }
            if (string.IsNullOrEmpty(affiliate))
            {
                throw new System.ApplicationException
                    ("affiliate parameter is null or empty!");
            }
            // The explicit appName is used instead of settingsKeeper.AppName, which this overload
            // does not check.
            if (string.IsNullOrEmpty(appName))
            {
                throw new System.ApplicationException
                    ("appName parameter is null or empty!");
            }
            this.language = language;
            this.settingsKeeper = settingsKeeper;
            this.appName = appName;
            this.affiliate = affiliate;
            // Loads user info eagerly: the helper's result is assigned through the setter, which
            // runs the helper a second time on that object.
            this.UserInfo = UserInfoHelper.SetAndReturnUserInfoFromObrotiaFolderFile(null);
        }

        /// <summary>
        /// Checks:
        /// a)if registration was saved in settings,
        /// b)if newsletteremail is registered as new member In NewsletterUserRegistry/User-Datenbank, with newsletter=true
        /// c)if the user has clicked on the activation link for teh specified usingNonDefaultEmail at least once since the last lite reg period
        /// If yes saves registration in settings and gets returned a value from now on
        /// </summary>
        /// <param name="alsoCheckNewsletterMembershipFromAbUserInfoRegisteringInSettingsKeeperIfEmailInNewsletter">Use to check
        /// if not registered but newsletter membership exists exists (methods uses this->UserInfo.email)</param>
        /// <param name="usingNonDefaultEmail">Use to check against non-standard email instead of this->UserInfo.email</param>
        public bool IsRegistered
            (bool alsoCheckNewsletterMembershipFromAbUserInfoRegisteringInSettingsKeeperIfEmailInNewsletter = false,
            string usingNonDefaultEmail = null,
            bool alsoCheckDBforPreviousActivationClick = false)
        {
            // The local flag is checked first, so once any path has stored it, no network call is
            // made. With both flags left at their defaults, only this check runs, and the result
            // is true only if the value is exactly "performed".
            SettingEntry isRegisteredEntry = settingsKeeper.GetEntry
                ("abcore.literegistration.performed", "abcore");
            if (isRegisteredEntry != null)
            {
                if (isRegisteredEntry.Value != null && 
                    isRegisteredEntry.Value.Equals("performed"))
                {              
                    return true;
                }
            }
            // An explicit email takes precedence; otherwise the stored user email is used, and
            // reading UserInfo here can trigger the file load.
            if (usingNonDefaultEmail == null && UserInfo != null &&
                !(string.IsNullOrEmpty(UserInfo.email)))
            {
                usingNonDefaultEmail = UserInfo.email;
            }

            // The newsletter check runs before the activation check, so when both flags are set
            // and the email is a newsletter member, no activation request is sent. Any success
            // stores the local flag, which turns later calls into the fast path above.
            if (alsoCheckNewsletterMembershipFromAbUserInfoRegisteringInSettingsKeeperIfEmailInNewsletter &&
                IsRegisteredInNewsletter (usingNonDefaultEmail))
            {
                DoRegisterInSettingsKeeper();
                return true;
            }

            // Passes no key, so the reply only has to contain "isvalid".
            if (alsoCheckDBforPreviousActivationClick &&
                CallCheckRegPhp(usingNonDefaultEmail, appName))
            {
                DoRegisterInSettingsKeeper();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns an empty string for an acceptable address and a localized message otherwise. The
        /// checks run in the order empty, format, spam, so only the first failure is reported; for
        /// example, an empty input gives the EmptyEmail message without running the regex.
        /// </summary>
        public string EmailInvalidFeedback (string email)
        {
            string retval = string.Empty;
            if (string.IsNullOrEmpty (email))
            {
                retval = language.GetEntry ("AbCore.AbNewsletterAbo.EmptyEmail");
            }
            else if (!(InternetTools.IsEmailValidRegex (email)))
            {
                retval = language.GetEntry ("AbCore.AbNewsletterAbo.InvalidEmail");
            }
            else if (InternetTools.IsEmailSpam (email))
            {
                retval = language.GetEntry ("AbCore.AbNewsletterAbo.SpamEmail");
            }
            return retval;
        }
        public string EmailInfoFeedback(string email)
        {
            string retval = EmailInvalidFeedback(email);
            if (string.IsNullOrEmpty(retval)) 
            {
                if (email.StartsWith("www."))
                {
                    retval = language.GetEntry("AbCore.AbNewsletterAbo.ShouldntStartWithWww");
                }
            }
            return retval;
        }
        [Obsolete("Only used in UnitTests so far as clicking the link activates the newsletter membership now serverside")]
        public bool RegisterForNewsletter(string email = null)
        {
            
            // A null argument falls back to the stored user email, which loads UserInfo if needed.
            if (email == null)
                email = UserInfo.email;

            // The URL comes from a language entry; its mail flag is forced off, and its %1
            // placeholder receives the escaped email, with null escaped as empty.
            string url = language.GetEntry("AbCore.AbNewsletterAbo.Url");
            url = url.Replace("mail=true", "mail=false");
            url = url.Replace("%1", Uri.EscapeDataString(email ?? ""));

            // Validation runs after the URL is built, so an invalid address returns false without
            // any request. Success means only that the reply was non-empty; its content is not
            // read.
            if(InternetTools.IsEmailValidRegex(email))
            {
                string downloadedString = InternetTools.DownloadURL(url);

                if (string.IsNullOrEmpty(downloadedString))
                    return false;
                else
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Follows the same pattern as RegisterForNewsletter: fall back to the stored email, skip
        /// the request for an address that fails the regex, and count any non-empty reply as
        /// success.
        /// </summary>
        public bool UnRegisterNewsletter(string email = null)
        {
            if (email == null)
                email = UserInfo.email;


            string url = "https://obrotia.example/k/newsletterSubscribe.do?email="+Uri.EscapeDataString(email ?? "")+"&unsubscribe=true";

            if (InternetTools.IsEmailValidRegex(email))
            {
                string downloadedString = InternetTools.DownloadURL(url);

                if (string.IsNullOrEmpty(downloadedString))
                    return false;
                else
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Checks if email (and optionally a key) has been clicked at least once since
        /// resetting of lite reg counter
        /// </summary>
        public bool CallCheckRegPhp
            (string email, string appName, string key = null)
        {
            // Uses IsEmailValid, not the IsEmailValidRegex check used by the newsletter methods;
            // an invalid email or an empty app name returns false before any request.
            if (!InternetTools.IsEmailValid(email)
                || string.IsNullOrEmpty(appName))
            {
                return false;
            }

            string URLtoGet = null;
            if(key==null)
                URLtoGet = "https://www.obrotia.example/checkreg.php?cm="
                          + Uri.EscapeDataString(email) + "&a=" + appName;
            else
                URLtoGet = "https://www.obrotia.example/checkreg.php?key="
                          + key + "&cm="
                          + Uri.EscapeDataString(email) + "&a=" + appName;

            string downloadedString = InternetTools.DownloadURL(URLtoGet);

            // A reply counts only if it contains "isvalid", and when a key was passed it must also
            // contain that key. For example, key "abc" with reply "isvalid" returns false, while
            // reply "isvalid abc" returns true.
            if (!(string.IsNullOrEmpty(downloadedString))
    && downloadedString.Contains("isvalid"))
            {
                if (key == null || downloadedString.Contains (key))
                {
                    return true;
                }
            }
            return false;
        }

        public bool IsRegisteredInNewsletter(string email = null)
        {
            // Falls back to the stored email only when none was given and the stored one is
            // non-empty.
            if(email == null && UserInfo!=null &&
                !(string.IsNullOrEmpty(UserInfo.email))
                )
            {
                email = UserInfo.email;
            }

            if (!InternetTools.IsEmailValid (email))
            {
                return false;
            }

            string URLtoGet = "https://obrotia.example/k/api.do?action=isActive&email="
                                + Uri.EscapeDataString(email);

            string downloadedString = InternetTools.DownloadURL(URLtoGet);

            // Uses a case-insensitive substring match, so a reply such as "Active: TRUE" counts as
            // membership, while a null or empty reply counts as none.
            if (string.IsNullOrEmpty(downloadedString))
                return false;
            else
                return (downloadedString.ToLower().Contains("true"));
        }
        

        /// <summary>
        /// Validates the key offline against this instance's app name, first as entered and then
        /// upper-cased, and stores the local flag only on success. The upper-case retry matters
        /// because lower-case letters score much higher in KeyManager.GetValueOfChar: 'b' adds 132,
        /// while 'B' adds 4.
        /// </summary>
        public bool Register(string registrationKey)
        {
            // Try to check if the key is valid unchanged and in upper case
            bool isValid = KeyManagerCheck.IsValid(registrationKey, appName);
            if (!isValid)
            {
                isValid = KeyManagerCheck.IsValid
                    (registrationKey.ToUpper(), appName);
            }

            if(isValid)
            {
                DoRegisterInSettingsKeeper();
            }
            return isValid;
        }

        /// <summary>
        /// Writes the exact key, section and value that IsRegistered looks for; changing any of
        /// them stops earlier registrations from being recognized.
        /// </summary>
        public void DoRegisterInSettingsKeeper()
        {
            settingsKeeper.SetEntry
                ("abcore.literegistration.performed", "abcore", "performed");
        }

        /// <summary>
        /// Removes only the flag, so later IsRegistered calls fall back to the optional online
        /// checks.
        /// </summary>
        public void DoUnRegisterInSettingsKeeper()
        {
            settingsKeeper.RemoveEntry("abcore.literegistration.performed");
        }
        /// <summary>
        /// The language entry must take three parameters in this order: app name, culture name,
        /// affiliate.
        /// </summary>
        public string GetRegistrationURL()
        {
            string[] replacements = new string[3];
            replacements[0] = appName;
            replacements[1] = language.LanguageCultureName;
            replacements[2] = affiliate;
           
            return language.GetEntryWithParameter
                ("AbCore.AbLiteRegistrationGUI.ManualURL", replacements);
        }

        /// <summary>
        /// Asks the server to send the activation mail for ui and maps its reply to a
        /// RegistrationCodeQualifier; ui must not be null. The address is checked here only with
        /// the regex, not for spam.
        /// </summary>
        public RegistrationCodeQualifier
            RequestRegistrationEmailWithActivationLink(
            AbUserInfo ui
            
            )
        {
            if (!InternetTools.IsEmailValidRegex(ui.email))
            {
                return RegistrationCodeQualifier.InvalidEmailAdress;
            }
            //?mail=true         ==> TRUE => Mail verschicken, FALSE Mail nicht verschicken
            //&a=14              ==> Name der App
            //&l=de-DE           ==> Sprache
            //&af=47383          ==> ID des Affiliate-Partners
            //&cm=...            ==> Email-Adresse
            //&cf=VORNAME
            //&cl=NACHNAME       ==> Nachname
            string[] replacements = new string[8];
            replacements[0] = appName;
            replacements[1] = language.LanguageCultureName;
            replacements[2] = affiliate;
            replacements[3] = ui.email;
            replacements[4] = ui.firstName;
            replacements[5] = ui.lastName;
            // UniqueKey is created on first read and then kept, so repeated requests from one
            // manager send the same key.
            replacements[6] = this.UniqueKey;
            replacements[7] = ui.abid;


            string URLtoGet = "https://www.obrotia.example/register.php?" +
                "mail=true&a={0}&l={1}&af={2}&cm={3}&cf={4}&cl={5}&k={6}&uid={7}&new=TRUE";
            // Each value is escaped on its own, so '&', '#' or '+' in a name stays in its parameter.
            for (int i = 0; i < replacements.Length; i++)
            {
                replacements[i] = Uri.EscapeDataString(replacements[i] ?? "");
            }
            // The escaped values fill the eight numbered placeholders by position, so the array
            // order must match the template.
            string URLtoGetWithRplc = String.Format(URLtoGet,replacements);

            string downloadedString = InternetTools.DownloadURL(URLtoGetWithRplc);

            // Replies are classified in a fixed order: any reply containing "registered" wins,
            // then a reply shorter than two characters is Invalid, then one containing "isvalid"
            // is Valid, and anything else is Invalid. For example, "isvalid" gives Valid and an
            // empty reply gives Invalid; only a null result gives NoInternetConnection.
            if (downloadedString != null)
            {
                if (downloadedString.Contains("registered"))
                {
                    return RegistrationCodeQualifier.AlreadyRegistered;
                }
                else if (downloadedString.Length < 2)
                {
                    return RegistrationCodeQualifier.Invalid;
                }
                //returns isvalid if it was sent
                else if (downloadedString.Contains("isvalid"))
                {
                    return RegistrationCodeQualifier.Valid;
                }
                else
                {
                    return RegistrationCodeQualifier.Invalid;
                }
            }
            else
            {
                return RegistrationCodeQualifier.NoInternetConnection;
            }
        }

        /// <summary>
        /// Lazily creates a GUID string on first read; assigning null or an empty string makes the
        /// next read generate a new one.
        /// </summary>
        public string UniqueKey
        {
            get
            {
                if (string.IsNullOrEmpty(_uniqueKey))
                    _uniqueKey = System.Guid.NewGuid().ToString();
                return _uniqueKey;
            }
            set
            {
                _uniqueKey = value;
            }
        }

        [Obsolete ("Don't use in client apps, just for unit tests and the apptester")]
        public void ClickEmailLinkByCode(string email, string appname, string key)
        {           
            // Sends the request and ignores the reply, so the caller gets no sign of success.
            string URLtoGet = "https://www.obrotia.example/a.php?key="
                      + key + "&cm=" 
                      + email + "&a=" + appname; 
            
            InternetTools.DownloadURL(URLtoGet);
        }

        [Obsolete("Do not use anymore, is now done server side when the link in the mail is clicked")]
        public void RegisterAffiliateAndRegisterInNewsletter(AbUserInfo ui = null)
        {
            // A null argument uses the stored user info; the reply is ignored.
            if (ui == null)
                ui = UserInfo;

            string URLtoGet = "https://obrotia.example/k/regLiteAuto.do"
                + "?mail=false"//We don't have to send a mail again here as we do it here already
                + "&a=" + appName
                + "&l=" + language.LanguageCultureName
                + "&af=" + affiliate
                + "&cm=" + ui.email
                + "&cf=" + ui.firstName
                + "&cl=" + ui.lastName;
            InternetTools.DownloadURL(URLtoGet);
            
        }

        [Obsolete("Don't use in client apps, just for unit tests and the apptester")]
        public void DeleteClickedFromDb(string email)
        {
            // Mixes sources: the email comes from the argument, while the names come from the
            // stored user info, which is loaded if needed.
            string URLtoGet = "https://obrotia.example/liteapi.php?command=remove"
                + "&a=" + appName
                + "&l=" + language.LanguageCultureName
                + "&af=" + affiliate
                + "&cm=" + email
                + "&cf=" + UserInfo.firstName
                + "&cl=" + UserInfo.lastName;
            
            InternetTools.DownloadURL(URLtoGet);
        }

        [Obsolete("Don't use in client apps, just for unit tests and the apptester")]
        public void DeleteOldDataFromDb()
        {
            // Takes every user field from the stored user info; like the other test helpers, it
            // returns nothing and ignores the reply.
            string URLtoGet = "https://obrotia.example/liteapi.php?remove=old"
                + "&a=" + appName
                + "&l=" + language.LanguageCultureName
                + "&af=" + affiliate
                + "&cm=" + UserInfo.email
                + "&cf=" + UserInfo.firstName
                + "&cl=" + UserInfo.lastName;

            InternetTools.DownloadURL(URLtoGet);
        }
    }
}
