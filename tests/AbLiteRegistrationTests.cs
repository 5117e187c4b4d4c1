/*
 * Tests the lite registration manager and the user-data helper. SetUp runs before every test: it
 * points the static UserInfoHelper.DefaultPath at the test folder, loads the English language
 * file, opens the persistent "RegTest" settings keeper and builds a manager from them. TearDown
 * removes any registration written to that keeper, so no test starts out registered. The tests
 * expect network requests to fail, and they check that address and argument checks happen before
 * any request is made.
 */
using System;
using System.IO;
using AbFlexTrans;
using AbLiteRegistration;
using AbSettingsKeeper;
using AbSettingsKeeper.Managers;
using NUnit.Framework;

namespace Tests
{
    [TestFixture]
    public class AbLiteRegistrationTests
    {
        /// <summary>
        /// All three fields are rebuilt by SetUp before each test, so a test may change them
        /// freely.
        /// </summary>
        LanguageInfo english;
        SettingsKeeper settings;
        LiteRegistrationManager manager;

        [SetUp]
        public void CreateManager()
        {
            // DefaultPath is static. Setting it here on every run undoes the change that
            // UserDataFileWrittenReadBackAndDeleted makes at its start.
            UserInfoHelper.DefaultPath = Path.Combine(TestEnvironment.LocalAppData, "Obrotia", ".data");
            english = AbFlexTrans.AbFlexTrans.LoadFromFile(Path.Combine(TestEnvironment.LangFolder, "default.lang"));
            // The true flag makes the keeper write its entries to a file, as
            // SettingsPersistAcrossKeepers shows. That file is why TearDown has to unregister.
            settings = new SettingsKeeper(ManagerType.Normal, "RegTest", true);
            // "47383" and "RegTest" are the values that show up as af= and a= in the URL checked
            // in HostAppJobs.
            manager = new LiteRegistrationManager(english, settings, "47383", "RegTest");
        }

        [TearDown]
        public void Unregister()
        {
            // Registration is stored in the persistent "RegTest" keeper, so without this a
            // registration made by one test would still be seen by the next.
            manager.DoUnRegisterInSettingsKeeper();
        }

        [Test]
        public void HostAppJobs()
        {
            // For a well-formed address the feedback is an empty string, not null.
            Assert.AreEqual("", manager.EmailInfoFeedback("anna.berg@example.org"));
            // Traced from the setup: a=RegTest is the name given to the manager, af=47383 is the
            // affiliate, and l=en goes with the English language passed in.
            Assert.AreEqual("https://www.obrotia.example/register.php?a=RegTest&l=en&af=47383", manager.GetRegistrationURL());
            Assert.IsFalse(manager.Register("wrong-key"));
            Assert.IsFalse(manager.IsRegistered(true, null, true));
            manager.UserInfo = new AbUserInfo { email = "anna.berg@example.org", firstName = "Anna" };
            // The test expects NoInternetConnection for a valid address, so it relies on the
            // request having no network to reach.
            Assert.AreEqual(RegistrationCodeQualifier.NoInternetConnection,
                manager.RequestRegistrationEmailWithActivationLink(manager.UserInfo));
        }

        [Test]
        public void ConstructorArgumentChecks()
        {
            // Each call is refused with ApplicationException: a null language, a language with no
            // entries, a null keeper, an empty affiliate and a null name.
            Assert.Throws<ApplicationException>(() => new LiteRegistrationManager(null, settings, "0", "A"));
            Assert.Throws<ApplicationException>(() => new LiteRegistrationManager(new LanguageInfo(), settings, "0", "A"));
            Assert.Throws<ApplicationException>(() => new LiteRegistrationManager(english, null, "0", "A"));
            Assert.Throws<ApplicationException>(() => new LiteRegistrationManager(english, settings, "", "A"));
            Assert.Throws<ApplicationException>(() => new LiteRegistrationManager(english, settings, "0", null));
            // The same three-argument form works at 533 with a keeper named "RegTest". Here the
            // keeper's name is empty, and that is the case being refused.
            Assert.Throws<ApplicationException>(() => new LiteRegistrationManager(english, new SettingsKeeper(ManagerType.Normal, "", false), "0"));
        }

        [Test]
        public void EmailFeedbackFromLanguageFile()
        {
            Assert.AreEqual(english.GetEntry("AbCore.AbNewsletterAbo.EmptyEmail"), manager.EmailInfoFeedback(""));
            Assert.AreEqual(english.GetEntry("AbCore.AbNewsletterAbo.InvalidEmail"), manager.EmailInfoFeedback("anna.example.org"));
            Assert.AreEqual(english.GetEntry("AbCore.AbNewsletterAbo.SpamEmail"), manager.EmailInfoFeedback("anna@mailinator.com"));
            Assert.AreEqual(english.GetEntry("AbCore.AbNewsletterAbo.ShouldntStartWithWww"), manager.EmailInfoFeedback("www.anna@example.org"));
            Assert.AreEqual("", manager.EmailInvalidFeedback("www.anna@example.org"));
        }

        [Test]
        public void WrongKeyIsRefusedInAnyCase()
        {
            // The test tries the key in both cases. Each is refused, and nothing is written under
            // "abcore.literegistration.performed" in the "abcore" section.
            Assert.IsFalse(manager.Register("abcd-efgh"));
            Assert.IsFalse(manager.Register("ABCD-EFGH"));
            Assert.IsFalse(manager.IsRegistered());
            Assert.IsNull(settings.GetEntry("abcore.literegistration.performed", "abcore"));
        }

        [Test]
        public void RegistrationInSettingsKeeperSeenByIsRegistered()
        {
            manager.DoRegisterInSettingsKeeper();
            Assert.IsTrue(manager.IsRegistered());
            // A second manager on a fresh keeper with the same name sees the registration, so it
            // comes from the settings file and not from the first manager's memory. The affiliate
            // "0" does not matter for this.
            Assert.IsTrue(new LiteRegistrationManager(english, new SettingsKeeper(ManagerType.Normal, "RegTest", true), "0").IsRegistered());
            manager.DoUnRegisterInSettingsKeeper();
            Assert.IsFalse(manager.IsRegistered());
        }

        [Test]
        public void MalformedAddressIsRefusedBeforeAnyNetworkCall()
        {
            // The same request that reports NoInternetConnection in HostAppJobs reports
            // InvalidEmailAdress here. So the malformed "anna@" is refused before any connection
            // is tried.
            Assert.AreEqual(RegistrationCodeQualifier.InvalidEmailAdress,
                manager.RequestRegistrationEmailWithActivationLink(new AbUserInfo { email = "anna@" }));
            Assert.IsFalse(manager.CallCheckRegPhp("anna@mailinator.com", "RegTest"));
        }

        [Test]
        public void UserDataFileWrittenReadBackAndDeleted()
        {
            // Moves the data file into the test folder. The next SetUp points DefaultPath back.
            UserInfoHelper.DefaultPath = Path.Combine(TestEnvironment.LocalAppData, "userdata.zip");
            UserInfoHelper.WriteToUserDataFile(new AbUserInfo { email = "anna.berg@example.org", firstName = "Anna", lastName = "<Berg>", abid = "id-1" });

            // The address passed in is not valid, so every field comes back from the file. This
            // includes the angle brackets in the last name.
            AbUserInfo read = UserInfoHelper.SetAndReturnUserInfoFromObrotiaFolderFile(new AbUserInfo { email = "not an address" });
            Assert.AreEqual("anna.berg@example.org", read.email);
            Assert.AreEqual("Anna", read.firstName);
            Assert.AreEqual("<Berg>", read.lastName);
            Assert.AreEqual("id-1", read.abid);

            AbUserInfo kept = UserInfoHelper.SetAndReturnUserInfoFromObrotiaFolderFile(new AbUserInfo { email = "new@example.org", firstName = "Ann" });
            Assert.AreEqual("new@example.org", kept.email);
            Assert.AreEqual("Ann", kept.firstName);
            Assert.AreEqual("new@example.org", UserInfoHelper.SetAndReturnUserInfoFromObrotiaFolderFile().email);

            Assert.IsTrue(UserInfoHelper.DeleteUserDataFile());
            Assert.IsFalse(File.Exists(UserInfoHelper.DefaultPath));
            // Once the file is deleted, a call with no argument still returns a non-empty abid.
            Assert.IsNotEmpty(UserInfoHelper.SetAndReturnUserInfoFromObrotiaFolderFile().abid);
        }
    }
}
