/*
 * Checks two helpers that need no UI: Helper.ListToText, which joins items with commas and an
 * ampersand before the last, and Constants.GetLicenseType, which works with the affiliate override
 * read from the shared Settings.Default.
 */
using AlbeLix.Enums;
using GuiUtils;
using NUnit.Framework;
using schirmfoto;
using SchirmfotoCommon.Properties;

namespace Tests
{
    /// <summary>
    /// The non-visual parts of GuiUtils and SchirmfotoCommon, which load under Mono.
    /// </summary>
    [TestFixture]
    public class WpfLibrariesTests
    {
        [Test]
        public void ListToTextJoinsWithCommasAndAmpersand()
        {
            Assert.AreEqual("", Helper.ListToText(new string[0]));
            Assert.AreEqual("first", Helper.ListToText(new[] { "first" }));
            Assert.AreEqual("first & second", Helper.ListToText(new[] { "first", "second" }));
            Assert.AreEqual("first, second & third", Helper.ListToText(new[] { "first", "second", "third" }));
            // Items need not be strings; integers join the same way.
            Assert.AreEqual("1, 2 & 3", Helper.ListToText(new[] { 1, 2, 3 }));
        }

        [Test]
        public void LicenseTypeStaysUniversalAndOnlyAnOverrideReplacesTheAffiliate()
        {
            // Constants.Affiliate and the setting are shared static state, so the finally block
            // restores both for later tests.
            try
            {
                Constants.Affiliate = Constants.APPNAME;
                Settings.Default.OverrideAffiliate = "";
                // An empty or null override leaves the affiliate at APPNAME, which equals
                // "schirmfoto"; only a non-empty value replaces it, and the license type stays
                // Universal throughout.
                Assert.AreEqual(LicenseTypeEnum.Universal, Constants.GetLicenseType());
                Assert.AreEqual("schirmfoto", Constants.Affiliate);

                Settings.Default.OverrideAffiliate = null;
                Assert.AreEqual(LicenseTypeEnum.Universal, Constants.GetLicenseType());
                Assert.AreEqual("schirmfoto", Constants.Affiliate);

                Settings.Default.OverrideAffiliate = "partner42";
                Assert.AreEqual(LicenseTypeEnum.Universal, Constants.GetLicenseType());
                Assert.AreEqual("partner42", Constants.Affiliate);
                Assert.IsFalse(Constants.IsPlus());
            }
            finally
            {
                Settings.Default.OverrideAffiliate = "";
                Constants.Affiliate = Constants.APPNAME;
            }
        }
    }
}
