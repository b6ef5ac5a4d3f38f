/*
 * Runs an Excel connector action in four steps: it checks that the unpacked connector matches the
 * requested runtime version and re-unpacks it from metadata when not, reads the connector's JSON
 * template, adds the connector system's first catalog file to the input data as base64 with its
 * name, and passes template and data as strings to the facade. The facade's string result is
 * parsed back into a JObject. Because the class is registered as a singleton, the version check is
 * guarded by one static lock shared by all callers.
 */
using Prirenor.Injection.Attributes;
using Prirenor.Metadata;
using Prirenor.Metadata.Connectors;
using Prirenor.Metadata.Interfaces;
using Newtonsoft.Json.Linq;
using System;
using System.IO;
using System.Linq;

namespace PrireNor.Interop.InterfaceConnectors.Excel
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    public class ExcelConnectorEngine : IExcelConnectorEngine
    {
        #region Constants

        public const string TEMPLATE_FILE_NAME = "JsonExcelConnector.json";
        #endregion 


        #region Fields


        private readonly IExcelConnectorManagerFacade _excelConnectorFacade;

        /// <summary>
        /// Manager to the connector utilities
        /// </summary>
        private readonly IConnectorsUtils _connectorUtils;

        private readonly IMetadataManager _metadataManager;
        #endregion


        #region Constructors

        public ExcelConnectorEngine(IExcelConnectorManagerFacade excelConnectorFacade, IConnectorsUtils connectorUtils, IMetadataManager metadataManager)
        {
            this._excelConnectorFacade = excelConnectorFacade;
            this._connectorUtils = connectorUtils;
            _metadataManager = metadataManager;
        }
        #endregion


        public JObject ExecuteExcelAction(string connectorPath, JObject data, bool continueOnError, Guid? connectorSystemId, string runtimeVersion, Guid idExcelConnector, string folderName, string shortVersion)
        {
            // The version check runs first so that any re-unpacking happens before the template is
            // read; continueOnError is passed through unchanged to the facade.
            ValidateChangesExcelConnector(runtimeVersion, connectorPath, idExcelConnector, folderName, shortVersion);

            var templateContent = this._connectorUtils.GetConnectorTemplateFileContent(connectorPath, TEMPLATE_FILE_NAME);
            var dataInputs = MapFileToDataInputs(connectorSystemId, data);
            var action = this._excelConnectorFacade.ExecuteAction(templateContent, dataInputs, continueOnError);
            return JObject.Parse(action);
        }

        private static readonly object _lockRuntimeExcel = new object();

        /// <summary>
        /// Skips the check when any of the four strings is null or empty. Otherwise it compares the
        /// requested version with the runtimeversion value in def/connector.json under the install
        /// path; a missing file, unparsable JSON or missing key all count as null, so they force an
        /// unpack. Example: requested "3.2", file holds "3.1": mismatch, the lock is taken, the
        /// file is read again, still "3.1", so the package is unpacked.
        /// </summary>
        private void ValidateChangesExcelConnector(string runtimeVersionNew, string connectorInstallPath, Guid idExcelConnector, string folderName, string shortVersion)
        {
            if (string.IsNullOrEmpty(runtimeVersionNew) || string.IsNullOrEmpty(folderName) || string.IsNullOrEmpty(shortVersion) || string.IsNullOrEmpty(connectorInstallPath))
            {
                return;
            }

            string runtimeVersionOld;
            string pathConnector = Path.Combine(connectorInstallPath, "def", "connector.json");

            try
            {
                runtimeVersionOld = JObject.Parse(File.ReadAllText(pathConnector))["runtimeversion"].Value<string>();
            }
            catch (Exception)
            {
                runtimeVersionOld = null;
            }

            if (runtimeVersionNew != runtimeVersionOld)
            {
                lock (_lockRuntimeExcel)
                {
                    try
                    {
                        // Read again inside the lock so a thread that waited while another thread
                        // unpacked sees the new version and does not unpack a second time.
                        runtimeVersionOld = JObject.Parse(File.ReadAllText(pathConnector))["runtimeversion"].Value<string>();
                    }
                    catch (Exception)
                    {
                        runtimeVersionOld = null;
                    }

                    if (runtimeVersionNew != runtimeVersionOld)
                    {
                        ExcelConnectorUnpackage(idExcelConnector, folderName, shortVersion);
                    }
                }

            }
        }

        private void ExcelConnectorUnpackage(Guid idExcelConnector, string folderName, string shortVersion)
        {
            // Only the first package found for the connector is used; if none exists, null is
            // passed on to UnpackageConnector.
            var package = this._metadataManager.GetByParentId<ConnectorPackage>(idExcelConnector, LoadType.FullLoad).FirstOrDefault();
            this._connectorUtils.UnpackageConnector(folderName, shortVersion, package);
        }

        /// <summary>
        /// Changes the caller's JObject in place before serializing it. It expects inputs.input to
        /// be an object, and JObject.Add throws if that object already has a file or fileName key.
        /// With no catalog file the data is returned unchanged as a string.
        /// </summary>
        private string MapFileToDataInputs(Guid? connectorSystemId, JObject dataInputs)
        {
            var catalogFileExcelBot = GetFileExcelBot(connectorSystemId);
            if (catalogFileExcelBot != null)
            {
                var fileBase64 = Convert.ToBase64String(catalogFileExcelBot.File);
                var fileName = catalogFileExcelBot.CatalogName;
                var inputsValues = dataInputs["inputs"]["input"] as JObject;
                inputsValues.Add("file", fileBase64);
                inputsValues.Add("fileName", fileName);
            }

            return dataInputs.ToString();
        }

        private CatalogFile GetFileExcelBot(Guid? connectorSystemId)
        {
            var catalogs = this._metadataManager.GetByParentId<CatalogFile>(connectorSystemId, LoadType.FullLoad);
            // The null-conditional check makes both a null list and an empty list return null.
            if (catalogs?.Count > 0)
            {
                return catalogs[0];
            }

            return null;
        }
    }
}
