/*
 * Gives the whole test run its own empty LocalAppData folder, set as an environment variable of
 * this process, and deletes it with everything in it once all tests finish.
 */
using System;
using System.IO;
using NUnit.Framework;

namespace Tests
{
    /// <summary>
    /// Points LocalAppData at a folder of the run's own before any test reads it.
    /// </summary>
    [SetUpFixture]
    public class TestEnvironment
    {
        public static string LocalAppData;
        public static string LangFolder { get { return Path.Combine(TestContext.CurrentContext.TestDirectory, "lang"); } }

        [OneTimeSetUp]
        public void SetLocalAppData()
        {
            // The N format gives 32 hex digits with no dashes, so each run gets a new folder name.
            LocalAppData = Path.Combine(Path.GetTempPath(), "tests-localappdata-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(LocalAppData);
            Environment.SetEnvironmentVariable("LocalAppData", LocalAppData);
        }

        [OneTimeTearDown]
        public void RemoveLocalAppData()
        {
            Directory.Delete(LocalAppData, true);
        }
    }
}
