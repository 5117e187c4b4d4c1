/*
 * Checks that ExtractCulture returns a non-null, non-empty value for each entry in
 * possibleLanguages, then prints the loop's elapsed milliseconds.
 */
using System;
using NUnit.Framework;

namespace AlbeLix.Tests
{
	[TestFixture]
	class LanguageSelectionTests
	{
		[Test]
		public void ExtractCultureTest()
		{
			DateTime time = DateTime.Now;
			foreach (string lang in Language.LanguageSelection.possibleLanguages)
			{
				// The first null or empty result fails the test and ends the loop.
				Assert.That(Language.LanguageSelection.ExtractCulture(lang), Is.Not.Null.And.Not.Empty);
			}
			
			// TotalMilliseconds is the whole time taken, so 1.2 seconds prints 1200.
			Console.WriteLine("Took " + (DateTime.Now - time).TotalMilliseconds);
		}
	}
}
