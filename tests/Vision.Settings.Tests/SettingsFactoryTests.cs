/*
 * Checks the static settings factory. Initialize caches a table of parameters for the app-config
 * source and Settings reads them back. Clean empties the cache, and GenerateConfigurationFile
 * writes the parameters out as appSettings add entries. Because the factory holds static state,
 * the constructor picks the app-config source before each test. Dispose cleans the cache and sets
 * the source back to None, so no test sees another test's values.
 */
using System;
using System.Collections;
using System.IO;
using System.Xml;
using Vision.Settings;
using Xunit;

namespace Vision.Settings.Tests
{
    /// <summary>
    /// Vision copy: settings given to CSettingsFactory.Initialize, read back and written out by
    /// GenerateConfigurationFile. The factory is static, so these run in one class and restore it.
    /// </summary>
    public class SettingsFactoryTests : IDisposable
    {
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "VisionSettingsTests_" + Guid.NewGuid().ToString("N"));

        public SettingsFactoryTests()
        {
            Directory.CreateDirectory(_dir);
            // Set before Initialize, since the command-line test shows that under another source
            // the given parameters are not used.
            CSettingsFactory.DefaultSettingsType = EAppSettingsSource.AppConfigFile;
        }

        public void Dispose()
        {
            CSettingsFactory.Clean();
            CSettingsFactory.DefaultSettingsType = EAppSettingsSource.None;
            Directory.Delete(_dir, true);
        }

        [Fact]
        public void Initialize_ThenGenerateConfigurationFile_WritesEverySetting()
        {
            CSettingsFactory.Initialize(new Hashtable { { "Timeout", "30" }, { "WebProjectName", "Demo" } });

            // Returns the full path of the file it wrote.
            string path = CSettingsFactory.GenerateConfigurationFile(_dir, "generated.config");

            Assert.Equal(Path.Combine(_dir, "generated.config"), path);
            var doc = new XmlDocument();
            doc.Load(path);
            Assert.Equal("configuration", doc.DocumentElement.Name);
            // Each cached parameter becomes an add element with key and value under
            // configuration/appSettings.
            Assert.Equal("30", doc.SelectSingleNode("/configuration/appSettings/add[@key='Timeout']/@value").Value);
            Assert.Equal("Demo", doc.SelectSingleNode("/configuration/appSettings/add[@key='WebProjectName']/@value").Value);
        }

        [Fact]
        public void Initialize_AgainOrClean_ReplacesTheCachedParameters()
        {
            CSettingsFactory.Initialize(new Hashtable { { "Timeout", "30" } });
            Assert.Equal("30", CSettingsFactory.Settings["Timeout"]);

            CSettingsFactory.Initialize(new Hashtable { { "Timeout", "60" } });
            Assert.Equal("60", CSettingsFactory.Settings["Timeout"]);

            CSettingsFactory.Clean();
            // After Clean, a key reads as null rather than throwing.
            Assert.Null(CSettingsFactory.Settings["Timeout"]);
        }

        [Fact]
        public void CommandLineSource_IgnoresInitializeParameters()
        {
            // Overrides the constructor's source for this test only; Dispose resets it.
            CSettingsFactory.DefaultSettingsType = EAppSettingsSource.CommandLine;
            CSettingsFactory.Initialize(new Hashtable { { "Timeout", "30" } });

            Assert.Null(CSettingsFactory.Settings["Timeout"]);
        }
    }
}
