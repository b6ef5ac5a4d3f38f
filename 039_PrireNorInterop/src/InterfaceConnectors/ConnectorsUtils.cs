/*
 * Helpers for connector packages on disk and for environment and project settings.
 * GetConnectorPackagePath builds every package path as <project connectors
 * folder>/node/<normalized folder name>/<version>. ExistConnectorOnFileSystem, UnpackageConnector
 * and ShouldReplacePackage all resolve their folder through it. UnpackageConnector replaces a
 * package folder with the contents of a zipped package, and ShouldReplacePackage compares the
 * installed version file with an offered version.
 */
using System;
using System.Globalization;
using System.Linq;
using PrireNor.Defs.BAEnvironment;
using Prirenor.Injection.Attributes;
using Prirenor.Settings;
using static Prirenor.Settings.CPathManager;
using Prirenor.Metadata.Connectors;
using Prirenor.Trace;
using PrireNor.Commons;
using Newtonsoft.Json.Linq;
using System.IO;

#pragma warning disable 1591
namespace PrireNor.Interop.InterfaceConnectors
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    internal class ConnectorsUtils : IConnectorsUtils
    {
        private readonly IBusinessEnvironmentService _businessEnvironmentService;

        public ConnectorsUtils(IBusinessEnvironmentService businessEnvironmentService)
        {
            _businessEnvironmentService = businessEnvironmentService;
        }

        public string GetCurrentEnvironmentTypeName()
        {
            return _businessEnvironmentService.GetCurrentEnvironment().EnvType.ToString().ToLower();
        }

        public string GetProjectName()
        {
            return CSettingsFactory.Settings["Project"];
        }

        public bool ExistConnectorOnFileSystem(string connectorFolderName, string version)
        {
            if (string.IsNullOrEmpty(connectorFolderName))
            {
                throw new ArgumentNullException("connectorName");
            }

            if (string.IsNullOrEmpty(version))
            {
                throw new ArgumentNullException("version");
            }

            var folderPath = GetConnectorPackagePath(connectorFolderName, version);
            // True only when the folder exists and holds at least one file directly inside it; a
            // folder with only subfolders counts as absent.
            return Directory.Exists(folderPath) && Directory.GetFiles(folderPath).Any();
        }

        public void UnpackageConnector(string connectorFolderName, string version, ConnectorPackage package)
        {
            if (string.IsNullOrEmpty(connectorFolderName))
            {
                throw new ArgumentNullException("connectorName");
            }

            if (string.IsNullOrEmpty(version))
            {
                throw new ArgumentNullException("version");
            }

            if (package == null)
            {
                throw new ArgumentNullException("package");
            }

            var packagePath = GetConnectorPackagePath(connectorFolderName, version);
            // The zip bytes go to a temp file named by the current tick count, and are then
            // unzipped into the package folder.
            var tempPath = Path.Combine(Path.GetTempPath(), DateTime.Now.Ticks.ToString(CultureInfo.InvariantCulture));
            // Any existing package folder is deleted with all its contents first, so files from
            // the previous package are not kept.
            if (Directory.Exists(packagePath))
            {
                Directory.Delete(packagePath, true);
            }

            File.WriteAllBytes(tempPath, package.Package);
            Compression.UnzipFileToDirectory(tempPath, packagePath);
            // A failure to delete the temp file is swallowed, so cleanup never fails an otherwise
            // completed unpack.
            try
            {
                File.Delete(tempPath);
            }
            catch
            {
                //consume the exception
            }
        }

        public bool ShouldReplacePackage(string connectorFolderName, string version, string completeVersion)
        {
            if (string.IsNullOrEmpty(connectorFolderName))
            {
                throw new ArgumentNullException("connectorName");
            }

            if (string.IsNullOrEmpty(version))
            {
                throw new ArgumentNullException("version");
            }

            if (string.IsNullOrEmpty(completeVersion))
            {
                throw new ArgumentNullException("completeVersion");
            }

            var packagePath = GetConnectorPackagePath(connectorFolderName, version);
            // Reads the version from def/connector.json inside the installed package; a missing
            // file makes this throw.
            var def = File.ReadAllText(Path.Combine(packagePath, "def", "connector.json"));
            var packageDef = JObject.Parse(def);
            var installedVersion = (packageDef["version"].Value<string>()).Split('.');
            var packageVersion = completeVersion.Split('.');

            // Only the third dot-separated segment is compared as an integer. Offered 1.0.5
            // against installed 1.0.3 gives 5 > 3, so true; 2.0.0 against 1.0.3 gives 0 > 3, so
            // false. Versions with fewer than three segments, or a non-numeric third segment,
            // throw.
            if (Convert.ToInt32(packageVersion[2]) > Convert.ToInt32(installedVersion[2]))
            {
                return true;
            }

            return false;

        }

        public string GetConnectorPackagePath(string connectorFolderName, string version)
        {
            // Dots, slashes and backslashes are trimmed from both ends, then only the segment
            // after the last slash or backslash is kept. For example, "./connectors/My Conn/"
            // becomes "connectors/My Conn", then "My Conn", and FormatConnectorNameForPath turns
            // it into "my_conn". A name made only of these characters ends up empty and throws.
            var stringSeparator = new char[] { '.', '/', '\\' };
            connectorFolderName = connectorFolderName.Trim(stringSeparator);

            int slashIndex = connectorFolderName.LastIndexOf('/');
            int backSlashIndex = connectorFolderName.LastIndexOf('\\');
            int index = slashIndex > backSlashIndex ? slashIndex : backSlashIndex;
            var folderName = connectorFolderName.Substring(index + 1);

            if (string.IsNullOrEmpty(folderName))
            {
                throw new Exception("Connector foldername cannot be empty");
            }

            var folder = PrireNorPaths.GetProjectFolder(EProjectFolder.Connectors);
            return Path.Combine(folder, "node", this.FormatConnectorNameForPath(folderName), version);
        }

        private string FormatConnectorNameForPath(string name)
        {
            return name.Replace(" ", "_").ToLower().Trim();
        }

        public bool ShouldTraceConnectors()
        {
            var tracer = TraceManager.GetTrace(PrireNorTraces.Connectors_ExternalConnectors);
            return tracer.IsLevelEnabled(System.Diagnostics.TraceLevel.Info);
        }

        public string GetConnectorTemplateFileContent(string connectorFolderName, string templateName)
        {
            // The folder name is combined as given, not resolved through GetConnectorPackagePath.
            // A missing file yields an empty string rather than an error.
            var filePath = Path.Combine(connectorFolderName, templateName);
            if (File.Exists(filePath))
            {
                return File.ReadAllText(filePath);
            }
            return string.Empty;
        }
    }
}
#pragma warning restore 1591
