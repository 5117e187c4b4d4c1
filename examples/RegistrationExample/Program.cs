/*
 * Drives the AbLiteRegistration manager from the console for one email, key and language name
 * taken from the command line. Missing arguments default to empty strings and "English [en]". The
 * program loads the language files beside the executable, keeps its settings in a persistent store
 * under its own name, and prints the result of each manager call in turn.
 */
using System;
using System.Linq;
using AbFlexTrans;
using AbLiteRegistration;
using AbSettingsKeeper;
using AbSettingsKeeper.Managers;

namespace RegistrationExample
{
    /// <summary>
    /// Does a host app's part: RegistrationExample EMAIL KEY [LANGUAGE NAME]
    /// </summary>
    class Program
    {
        static void Main(string[] args)
        {
            string email = args.Length > 0 ? args[0] : "";
            string key = args.Length > 1 ? args[1] : "";
            string languageName = args.Length > 2 ? args[2] : "English [en]";

            AbFlexTrans.AbFlexTrans aft = new AbFlexTrans.AbFlexTrans(AppDomain.CurrentDomain.BaseDirectory);
            // First throws when no loaded language has exactly this name, for example when the
            // lang folder is absent or the name is misspelled.
            LanguageInfo language = aft.AllLanguages.First(l => l.LanguageName == languageName);
            // With true, the SettingsKeeper reads and writes RegistrationExample.settings in the
            // Obrotia folder under LocalAppData, so values survive between runs.
            SettingsKeeper settings = new SettingsKeeper(ManagerType.Normal, "RegistrationExample", true);
            LiteRegistrationManager manager = new LiteRegistrationManager(language, settings, "0", "RegistrationExample");

            Console.WriteLine("EmailInfoFeedback: " + manager.EmailInfoFeedback(email));
            Console.WriteLine("GetRegistrationURL: " + manager.GetRegistrationURL());

            manager.UserInfo = new AbUserInfo { email = email };
            AbUserInfo ui = UserInfoHelper.SetAndReturnUserInfoFromObrotiaFolderFile(null);
            Console.WriteLine("UserInfo: email=" + ui.email + " firstName=" + ui.firstName
                + " lastName=" + ui.lastName + " id=" + ui.abid);

            Console.WriteLine("Register(key): " + manager.Register(key));
            Console.WriteLine("IsRegistered: " + manager.IsRegistered(true, null, true));
            Console.WriteLine("RequestRegistrationEmailWithActivationLink: "
                + manager.RequestRegistrationEmailWithActivationLink(ui));
        }
    }
}
