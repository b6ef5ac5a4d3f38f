using System;
using System.Collections;
using System.IO;
using Prirenor.Settings;
using Xunit;

namespace PrireNor.Defs.Tests
{
    /// <summary>
    /// The web-service interfaces' proxy tool: WsdlUtil unpacks wsdl.exe from the part's resources
    /// (wsdl_zip) into the project's temporary folder once, as the warm-up asks for it.
    /// </summary>
    public class WsdlUtilTests : IDisposable
    {
        private readonly string _root = Path.Combine(Path.GetTempPath(), "PrireNorWsdl_" + Guid.NewGuid().ToString("N"));

        public WsdlUtilTests()
        {
            CSettingsFactory.DefaultSettingsType = EAppSettingsSource.AppConfigFile;
            CSettingsFactory.Initialize(new Hashtable { { "IsLocally", "true" }, { "WorkingPath", _root } });
        }

        public void Dispose()
        {
            CSettingsFactory.Clean();
            CSettingsFactory.DefaultSettingsType = EAppSettingsSource.None;
            if (Directory.Exists(_root)) Directory.Delete(_root, true);
        }

        [Fact]
        public void TheToolIsUnpackedIntoTheTemporaryFolder()
        {
            string path = new WsdlUtil().GetOrCreateWsdlExecutablePath();

            Assert.Equal("wsdl.exe", Path.GetFileName(path));
            Assert.True(File.Exists(path));
            Assert.StartsWith(_root, path);
        }
    }
}
