/*
 * Drives the static CSettingsFactory: Initialize with a Hashtable, then read the values back
 * through Settings, GetBoolean and GetValue, or write them out as an appSettings file. The
 * constructor selects the AppConfigFile source, under which Initialize's table is used. Dispose
 * clears the cached parameters and resets the source to None, so each test starts empty.
 */
using System;
using System.Collections;
using System.IO;
using System.Xml;
using Prirenor.Settings;
using Xunit;

namespace Prirenor.Settings.Tests
{
    /// <summary>
    /// Settings given to CSettingsFactory.Initialize, read back and written out by
    /// GenerateConfigurationFile. The factory is static, so these run in one class and restore it.
    /// </summary>
    public class SettingsFactoryTests : IDisposable
    {
        /// <summary>
        /// A unique temporary folder per test instance, used only for the generated config file.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "PrirenorSettingsTests_" + Guid.NewGuid().ToString("N"));

        public SettingsFactoryTests()
        {
            Directory.CreateDirectory(_dir);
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

            // The returned path is the folder joined with the file name.
            string path = CSettingsFactory.GenerateConfigurationFile(_dir, "generated.config");

            Assert.Equal(Path.Combine(_dir, "generated.config"), path);
            var doc = new XmlDocument();
            doc.Load(path);
            Assert.Equal("appSettings", doc.DocumentElement.Name);
            // Each setting is written as an add element with key and value attributes under the
            // appSettings root.
            Assert.Equal("30", doc.SelectSingleNode("/appSettings/add[@key='Timeout']/@value").Value);
            Assert.Equal("Demo", doc.SelectSingleNode("/appSettings/add[@key='WebProjectName']/@value").Value);
        }

        [Fact]
        public void Initialize_AgainOrClean_ReplacesTheCachedParameters()
        {
            CSettingsFactory.Initialize(new Hashtable { { "Timeout", "30" } });
            Assert.Equal("30", CSettingsFactory.Settings["Timeout"]);

            CSettingsFactory.Initialize(new Hashtable { { "Timeout", "60" } });
            Assert.Equal("60", CSettingsFactory.Settings["Timeout"]);

            CSettingsFactory.Clean();
            // After Clean, a missing key reads as null rather than throwing.
            Assert.Null(CSettingsFactory.Settings["Timeout"]);
        }

        [Fact]
        public void CommandLineSource_IgnoresInitializeParameters()
        {
            // Under the CommandLine source the table given to Initialize is not used.
            CSettingsFactory.DefaultSettingsType = EAppSettingsSource.CommandLine;
            CSettingsFactory.Initialize(new Hashtable { { "Timeout", "30" } });

            Assert.Null(CSettingsFactory.Settings["Timeout"]);
        }

        [Fact]
        public void Initialize_EncryptedParameter_IsReadDecrypted()
        {
            string encrypted = CAppSettings.EncryptString("s3cret");
            CSettingsFactory.Initialize(new Hashtable { { "DbPassword", encrypted } });

            Assert.StartsWith("CRYPT.4:", encrypted);
            // The value is stored encrypted but comes back decrypted through the Settings indexer.
            Assert.Equal("s3cret", CSettingsFactory.Settings["DbPassword"]);
        }

        [Theory]
        [InlineData("true", true)]
        [InlineData("0", false)]
        [InlineData("yes", true)]
        [InlineData(null, true)]
        public void GetBoolean_ReadsTrueFalseOneZero_ElseDefault(string value, bool expected)
        {
            var ht = new Hashtable { { "Other", "x" } };
            // Flag is added only for non-null values, so the null row tests a missing key.
            if (value != null) ht["Flag"] = value;
            CSettingsFactory.Initialize(ht);

            // "true" and "0" are read as true and false. "yes" is neither true/false nor one/zero,
            // so it falls back to the default true, as does a missing key.
            Assert.Equal(expected, CSettingsFactory.GetBoolean("Flag", true));
        }

        [Theory]
        [InlineData("1.5", 1.5)]
        [InlineData("abc", -1.0)]
        [InlineData(null, -1.0)]
        public void GetValue_ConvertsInvariant_BadOrMissingGivesDefault(string value, double expected)
        {
            var ht = new Hashtable { { "Other", "x" } };
            if (value != null) ht["Ratio"] = value;
            CSettingsFactory.Initialize(ht);

            // "1.5" parses with a dot under the invariant culture; "abc" and a missing key both
            // give the default -1.0.
            Assert.Equal(expected, CSettingsFactory.GetValue("Ratio", -1.0));
        }
    }
}
