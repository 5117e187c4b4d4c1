/*
 * Tests AppHelpers and the uploader's UI texts, ThisApp.Language, which is aliased here as
 * UiTexts. AppHelpers keeps static state shared by every test: the selected language, the log
 * history and Settings.Default. For that reason each test restores what it changes. TearDown
 * reloads the settings, and changed language entries, names, cultures and working directories are
 * put back in finally blocks. Tests that need a language select it themselves first, because
 * SetLanguageFallsBackToGermanAndFailsWithoutIt leaves none selected.
 */
using System;
using System.Globalization;
using System.IO;
using System.Threading;
using AbFlexTrans;
using NUnit.Framework;
using Schirmfotouploader.Properties;
using ThisApp;
using UiTexts = ThisApp.Language;

namespace Tests
{
    /// <summary>
    /// The uploader's helpers and UI texts, which load under Mono (App, a WPF Application, does not).
    /// </summary>
    [TestFixture]
    public class BackupTests
    {
        [OneTimeSetUp]
        public void LoadLanguagesFromTheTestFolder()
        {
            // AppHelpers loads the languages from the working directory when it is first used.
            Directory.SetCurrentDirectory(TestContext.CurrentContext.TestDirectory);
            // Loading once here makes German and English available to every test in the fixture.
            AppHelpers.GetLanguages();
        }

        [TearDown]
        public void ResetSettings()
        {
            // Settings.Default.Reload discards the in-memory values the tests set, such as the
            // build numbers and the affiliate, so they do not leak into later tests.
            Settings.Default.Reload();
        }

        /// <summary>
        /// Runs check with the entry key taken out of the selected language, then puts it back.
        /// </summary>
        static void WithoutEntry(string key, Action check)
        {
            // The old text is read before the key is removed. The finally block puts it back even
            // when an assertion inside check fails.
            string text = AppHelpers.Language.GetEntry(key);
            AppHelpers.Language.Entries.Remove(key);
            try { check(); }
            finally { AppHelpers.Language.Entries[key] = text; }
        }

        [Test]
        public void VersionAffiliateAndLog()
        {
            // With no build settings, VersionInfo is just "1.0". Once the three are set, they are
            // appended in the order build number, revision, build id: "Version 1.0,1234,45,7".
            Assert.AreEqual("1.0", AppHelpers.VersionInfo);
            Settings.Default["HudsonSVNRevision"] = "45";
            Settings.Default["HudsonBuildNumber"] = "1234";
            Settings.Default["HudsonBuildID"] = "7";
            Assert.AreEqual("Version 1.0,1234,45,7", AppHelpers.VersionInfo);

            Settings.Default.OverrideAffiliate = "partner42";
            Assert.AreEqual("partner42", AppHelpers.Affiliate);

            AppHelpers.WriteFormattedLog("{0} {1}", "first", "line");
            // WriteFormattedLog stores the string.Format result. The newest line is the last one
            // in LogHistory's ToArray order.
            Assert.AreEqual("first line", AppHelpers.LogHistory.ToArray()[AppHelpers.LogHistory.Count - 1]);
        }

        [Test]
        public void VersionFloatUnderDecimalCommaCulture()
        {
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            // German culture writes 2.1 as "2,1". The test expects the stored "2.1" still to read
            // as 2.1f, so VersionFloat must not depend on the thread culture.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                Settings.Default["AppVersion"] = "2.1";
                Assert.AreEqual(2.1f, AppHelpers.VersionFloat);
            }
            finally
            {
                // The culture is restored in finally so that later tests run under the previous
                // culture.
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Test]
        public void WriteLogKeepsTheLastFiftyLines()
        {
            for (int i = 0; i < 60; i++)
            {
                AppHelpers.WriteLog("line " + i);
            }
            Assert.AreEqual(50, AppHelpers.LogHistory.Count);
            Assert.AreEqual("line 10", AppHelpers.LogHistory.Peek());
        }

        [Test]
        public void SetLanguageFallsBackToGermanAndFailsWithoutIt()
        {
            Assert.IsTrue(AppHelpers.SetLanguage("English [en]"));
            Assert.AreEqual("English [en]", AppHelpers.Language.LanguageName);
            // An unknown language still succeeds, because German is chosen instead.
            Assert.IsTrue(AppHelpers.SetLanguage("Klingon [tlh]"));
            Assert.AreEqual("German [de]", AppHelpers.Language.LanguageName);

            LanguageInfo german = AppHelpers.Language;
            // Renaming the loaded German instance leaves no language called "German [de]" to fall
            // back to. SetLanguage then fails, leaves Language null, and UiTexts gives no short
            // letters.
            german.LanguageName = "Deutsch";
            try
            {
                Assert.IsFalse(AppHelpers.SetLanguage("Klingon [tlh]"));
                Assert.IsNull(AppHelpers.Language);
                Assert.IsNull(new UiTexts().GetLanguageShortLettersLowercase());
            }
            finally
            {
                // Only the name is put back. AppHelpers.Language stays null after this test.
                german.LanguageName = "German [de]";
            }
        }

        [Test]
        public void LoadTakesFileEntriesAndFallsBackToTheLanguagesAttribute()
        {
            AppHelpers.SetLanguage("German [de]");
            // With "Info" removed from German, the text still comes out as the German sentence,
            // taken from the attribute fallback. OpenInBrowser is still read from the file.
            WithoutEntry("Info", () =>
            {
                UiTexts texts = new UiTexts();
                Assert.AreEqual("Bild im Browser öffnen", texts.OpenInBrowser);
                Assert.AreEqual("Ihre Foto ist gespeichert unter:", texts.Info);
                Assert.IsTrue(texts.IsGerman());
                Assert.IsFalse(texts.IsEnglish());
                // German gets the German buy link and website. English, at 700, gets BuyLink_all
                // but the English website.
                Assert.AreEqual(Settings.Default.BuyLink_de, texts.GetBuyLink());
                Assert.AreEqual(Settings.Default.AppWebSite_de, texts.GetWebsite());
                // Building a UiTexts sets the static Instance to that object.
                Assert.AreSame(texts, UiTexts.Instance);
            });

            AppHelpers.SetLanguage("English [en]");
            WithoutEntry("Info", () =>
            {
                UiTexts texts = new UiTexts();
                Assert.AreEqual("Your image is online at:", texts.Info);
                Assert.IsTrue(texts.IsEnglish());
                Assert.AreEqual(Settings.Default.BuyLink_all, texts.GetBuyLink());
                Assert.AreEqual(Settings.Default.AppWebSite_en, texts.GetWebsite());
            });
        }

        [Test]
        public void LoadAltFallsBackForEmptyEntries()
        {
            AppHelpers.SetLanguage("German [de]");
            string text = AppHelpers.Language.GetEntry("Title");
            // An empty entry is kept as it is by the constructor, so Title is "". Load_alt then
            // replaces empty texts with the attribute texts.
            AppHelpers.Language.Entries["Title"] = "";
            try
            {
                UiTexts texts = new UiTexts();
                Assert.AreEqual("", texts.Title);
                texts.Load_alt();
                Assert.AreEqual("Schirmfoto", texts.Title);
                Assert.AreEqual("Bild per Email verschicken", texts.ShareMail);
            }
            finally
            {
                AppHelpers.Language.Entries["Title"] = text;
            }
        }

        [Test]
        public void WriteLanguageFilesWritesTheAttributeTexts()
        {
            string root = Path.Combine(TestEnvironment.LocalAppData, "write");
            string work = Path.Combine(root, "bin", "Debug");
            Directory.CreateDirectory(Path.Combine(work, "lang"));
            Directory.CreateDirectory(Path.Combine(root, "lang"));
            // The input files are written under work/lang. The results are read from root/lang,
            // two folders above the working directory. English starts with an old Title and an
            // extra entry, Other. German starts with an old Info.
            File.WriteAllLines(Path.Combine(work, "lang", "default.lang"), new[] { "LanguageName=English [en]", "Title=Old title", "Other=kept" });
            File.WriteAllLines(Path.Combine(work, "lang", "de.lang"), new[] { "LanguageName=German [de]", "Info=Alter Text" });
            AppHelpers.SetLanguage("English [en]");
            try
            {
                Directory.SetCurrentDirectory(work);
                new UiTexts().WriteLanguageFiles();
            }
            finally
            {
                // The test folder is restored as the working directory so that later tests keep
                // loading from it.
                Directory.SetCurrentDirectory(TestContext.CurrentContext.TestDirectory);
            }

            LanguageInfo english = AbFlexTrans.AbFlexTrans.LoadFromFile(Path.Combine(root, "lang", "default.lang"));
            // The attribute text replaces the old Title, the unrelated Other survives, and the
            // missing CopyToClipboard is added.
            Assert.AreEqual("Schirmfoto", english.GetEntry("Title"));
            Assert.AreEqual("kept", english.GetEntry("Other"));
            Assert.AreEqual("copy URL to clipboard", english.GetEntry("CopyToClipboard"));
            LanguageInfo german = AbFlexTrans.AbFlexTrans.LoadFromFile(Path.Combine(root, "lang", "de.lang"));
            Assert.AreEqual("Ihre Foto ist gespeichert unter:", german.GetEntry("Info"));
            Assert.AreEqual(8, german.Entries.Count);
        }
    }
}
