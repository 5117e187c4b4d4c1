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
				// The test stops at the first language whose culture is null or empty.
				Assert.That(Language.LanguageSelection.ExtractCulture(lang), Is.Not.Null.And.Not.Empty);
			}
			
			// Milliseconds is only the millisecond component, so 1.2 seconds prints 200.
			Console.WriteLine("Took " + (DateTime.Now - time).Milliseconds);
		}
	}
}
