using System;
using System.Collections;
using System.IO;
using Prirenor.Settings;
using Prirenor.Settings.KeysBranchByAbstraction;
using Prirenor.Settings.Project;
using Xunit;

// CSettingsFactory and the appsettings.xml beside the tests are process-wide.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Prirenor.Settings.Tests
{
    /// <summary>Settings read and written: the cloud flag, the projects file and the preferences file.</summary>
    public class SettingsFileTests : IDisposable
    {
        private readonly string _file = Path.Combine(CAppSettings.APP_BASE_PATH, CXMLFileSettings.FILE_NAME);
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "PrirenorSettingsFile_" + Guid.NewGuid().ToString("N"));

        public SettingsFileTests()
        {
            // Made here, as the code would make it, because granting access to it fails under Mono.
            Directory.CreateDirectory(CPathManager.CurrentApplicationCommonPath);
        }

        public void Dispose()
        {
            CSettingsFactory.Clean();
            CSettingsFactory.DefaultSettingsType = EAppSettingsSource.None;
            if (File.Exists(_file)) File.Delete(_file);
            if (Directory.Exists(_dir)) Directory.Delete(_dir, true);
        }

        /// <summary>The preferences file, with the lock check answered by the test.</summary>
        private sealed class LockedFileSettings : CXMLFileSettings
        {
            public int LockedChecks;
            public LockedFileSettings() : base(EAppSettingsSource.PreferencesFile) { }
            protected override bool IsFileLocked(FileInfo file) { return LockedChecks-- > 0; }
        }

        // The cloud setting stored as the class's own on value "1" reads as cloud.
        [Fact]
        public void IsCloud_OnValueOne_IsCloud()
        {
            CSettingsFactory.DefaultSettingsType = EAppSettingsSource.AppConfigFile;
            CSettingsFactory.Initialize(new Hashtable { { "EngineRunningInCloud", "1" } });

            Assert.True(BranchByAbstraction.IsCloud());
        }

        // A projects file that cannot be read fails the lookup with the load error.
        [Fact]
        public void ProjectFind_MalformedFile_ThrowsTheLoadError()
        {
            Directory.CreateDirectory(_dir);
            File.WriteAllText(_dir + "\\" + "PrireNorProjects.xml", "<ProjectCollection><Project>");

            var ex = Assert.Throws<InvalidOperationException>(() => new PrirenorProjectManager(_dir).Find("Demo"));
            Assert.False(string.IsNullOrEmpty(ex.Message));
        }

        // A key added while the file holds no entries is written to it.
        [Fact]
        public void PreferencesFile_AddToEmptyFile_WritesTheKey()
        {
            File.WriteAllText(_file, "<appSettings><add key=\"Old\" value=\"1\" /></appSettings>");
            var settings = new CXMLFileSettings(EAppSettingsSource.PreferencesFile);
            File.WriteAllText(_file, "<appSettings></appSettings>");

            settings.Add("Timeout", "30");

            Assert.Contains("key=\"Timeout\"", File.ReadAllText(_file));
        }

        // A write that gave up on a locked file does not cut the tries of the next write short.
        [Fact]
        public void PreferencesFile_SetAfterALockedWrite_IsWrittenOnceTheLockGoes()
        {
            File.WriteAllText(_file, "<appSettings><add key=\"Timeout\" value=\"1\" /></appSettings>");
            var settings = new LockedFileSettings { LockedChecks = 1000 };
            settings["Timeout"] = "2";

            settings.LockedChecks = 1;
            settings["Timeout"] = "3";

            Assert.Contains("value=\"3\"", File.ReadAllText(_file));
        }
    }
}
