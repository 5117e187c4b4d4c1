/*
 * NUnit tests of the AlbeLix email checks, culture extraction and failed download. They cover
 * null, empty and malformed input to the regex, spam domains matched regardless of case and on
 * subdomains, and a near-miss domain that must not match.
 */
using NUnit.Framework;
using AlbeLix.Internet;
using AlbeLix.Language;

namespace AlbeLix.Tests
{
	[TestFixture]
	class InternetToolsTests
	{
		[Test]
		public void EmailFormAndSpamRules()
		{
			Assert.IsTrue(InternetTools.IsEmailValid("anna.berg@example.org"));
			Assert.IsFalse(InternetTools.IsEmailValidRegex(null));
			Assert.IsFalse(InternetTools.IsEmailValidRegex(""));
			Assert.IsFalse(InternetTools.IsEmailValidRegex("anna.example.org"));
			Assert.IsFalse(InternetTools.IsEmailValidRegex("anna@example"));
			Assert.IsFalse(InternetTools.IsEmailValidRegex("anna berg@example.org"));

			// The regex allows uppercase letters, so this address passes the form check even
			// though its domain is on the spam list.
			Assert.IsTrue(InternetTools.IsEmailValidRegex("anna@Mailinator.com"));
			Assert.IsTrue(InternetTools.IsEmailSpam("anna@Mailinator.com"));
			Assert.IsTrue(InternetTools.IsEmailSpam("anna@eu.trashmail.com"));
			// "notmailinator.com" neither equals a spam domain nor ends with ".mailinator.com", so
			// it is not spam.
			Assert.IsFalse(InternetTools.IsEmailSpam("anna@notmailinator.com"));
			Assert.IsFalse(InternetTools.IsEmailValid("anna@mailinator.com"));
		}

		[Test]
		public void ExtractCultureCases()
		{
			Assert.AreEqual("de", LanguageSelection.ExtractCulture("German [de]"));
			Assert.AreEqual("en", LanguageSelection.ExtractCulture("English [en]"));
			Assert.IsNull(LanguageSelection.ExtractCulture("German"));
			Assert.IsNull(LanguageSelection.ExtractCulture(null));
		}

		[Test]
		public void DownloadURLWithoutServerIsNull()
		{
			// Nothing may be listening on local port 9; the failed connection lands in
			// DownloadURL's catch, which returns null.
			Assert.IsNull(InternetTools.DownloadURL("http://127.0.0.1:9/"));
		}
	}
}
