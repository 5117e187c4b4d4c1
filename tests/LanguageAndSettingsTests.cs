/*
 * Tests language files through AbFlexTrans and settings persistence through SettingsKeeper. The
 * shipped language files are loaded from the test directory. The other tests write to
 * TestEnvironment.LocalAppData and check what a fresh loader or a fresh keeper reads back.
 */
using System;
using System.IO;
using AbFlexTrans;
using AbSettingsKeeper;
using AbSettingsKeeper.Managers;
using NUnit.Framework;

namespace Tests
{
    [TestFixture]
    public class LanguageAndSettingsTests
    {
        [Test]
        public void ShippedLanguagesLoad()
        {
            AbFlexTrans.AbFlexTrans aft = new AbFlexTrans.AbFlexTrans(TestContext.CurrentContext.TestDirectory);
            LanguageInfo german = aft.AllLanguages.Find(l => l.LanguageName == "German [de]");
            // The test expects German's culture name to be "de", matching the bracketed letters of
            // "German [de]".
            Assert.AreEqual("de", german.LanguageCultureName);
            Assert.AreEqual("Hoch", german.GetEntry("TorteTro.TorviRix.Priorities.High"));
            Assert.IsNotNull(aft.AllLanguages.Find(l => l.LanguageCultureName == "en"));
        }

        [Test]
        public void LanguageFileWrittenAndReadBack()
        {
            LanguageInfo li = new LanguageInfo { LanguageName = "German [de]" };
            // The value holds "=" and non-ASCII letters. Reading back the same text checks that
            // only the first "=" splits key from value and that the letters survive the file.
            li.Entries.Add("a.b", "Grüße = hallo");
            string path = Path.Combine(TestEnvironment.LocalAppData, "written.lang");
            AbFlexTrans.AbFlexTrans.WriteToFile(li, path);

            LanguageInfo read = AbFlexTrans.AbFlexTrans.LoadFromFile(path);
            Assert.AreEqual("German [de]", read.LanguageName);
            // The LanguageName line does not count among the entries.
            Assert.AreEqual(1, read.Entries.Count);
            Assert.AreEqual("Grüße = hallo", read.GetEntry("a.b"));
        }

        [Test]
        public void EntryParametersAndMissingKey()
        {
            LanguageInfo li = new LanguageInfo();
            li.Entries.Add("url", "a=%1&l=%2&x=%10&af=%3");
            string[] p = { "A", "de", "0", "4", "5", "6", "7", "8", "9", "ten" };
            // Traced: %1 becomes A, %2 becomes de, %10 becomes "ten" rather than A followed by 0,
            // and %3 becomes "0".
            Assert.AreEqual("a=A&l=de&x=ten&af=0", li.GetEntryWithParameter("url", p));
            Assert.IsNull(li.GetEntry("missing"));
            // A missing key gives null, both with and without parameters.
            Assert.IsNull(li.GetEntryWithParameter("missing", p));
        }

        [Test]
        public void SettingsPersistAcrossKeepers()
        {
            // A Local kind is used so the value read back compares equal to this one.
            DateTime declined = new DateTime(2026, 1, 2, 3, 4, 5, DateTimeKind.Local);
            SettingsKeeper first = new SettingsKeeper(ManagerType.Normal, "settingstest", true);
            first.SetEntry("performed", "abcore", "yes");
            first.SetEntry("when", declined);
            first.SetEntry("count", 3);
            first.SetEntry("gone", 1);
            // The removed entry must be absent from the file the second keeper reads (821).
            first.RemoveEntry("gone");
            Assert.IsTrue(File.Exists(Path.Combine(TestEnvironment.LocalAppData, "Obrotia", "settingstest.settings")));

            SettingsKeeper second = new SettingsKeeper(ManagerType.Normal, "settingstest", true);
            Assert.AreEqual("yes", second.GetEntry("performed", "abcore").Value);
            // Entries are kept per section, so the same key in another section is null.
            Assert.IsNull(second.GetEntry("performed", "other"));
            Assert.AreEqual(declined, second.GetEntry("when").DateValue);
            // The number comes back as the string "3", and DateValue is null for text that is not
            // a date.
            Assert.AreEqual("3", second.GetEntry("count").Value);
            Assert.IsNull(second.GetEntry("count").DateValue);
            Assert.IsNull(second.GetEntry("gone"));
        }

        [Test]
        public void SettingsNotPersistentStayInMemory()
        {
            SettingsKeeper memory = new SettingsKeeper(ManagerType.Normal, "memorytest", false);
            memory.SetEntry("k", "v");
            Assert.AreEqual("v", memory.GetEntry("k").Value);
            // A persistent keeper of the same name does not see the entry, so the keeper opened
            // with false wrote nothing to disk.
            Assert.IsNull(new SettingsKeeper(ManagerType.Normal, "memorytest", true).GetEntry("k"));
        }
    }
}
