namespace PrireNor.Interop.InterfaceConnectors.Excel
{
    using System;
    using System.Diagnostics;
    using System.Globalization;
    using System.Linq;
    using PrireNor.Interop.InterfaceConnectors.Model;
    using Prirenor.Injection.Attributes;
    using Prirenor.Interfaces.MetadataManager;
    using Prirenor.Metadata;
    using Prirenor.Metadata.Connectors;
    using Prirenor.Metadata.Interfaces;
    using Newtonsoft.Json.Linq;

    using Prirenor.UtilCommon.Logger.EventLogCore;

    using Connector = PrireNor.Interop.InterfaceConnectors.Model.Connector;
    using ConnectorSystem = PrireNor.Interop.InterfaceConnectors.Model.ConnectorSystem;

    /// <summary>
    /// Manager for the connectors out of box
    /// </summary>
    [DefaultLifetimeScope(Prirenor.Injection.Attributes.LifetimeScopeType.Singleton)]
    internal class ExcelConnectorManager : IConnectorIntegrationManager
    {
        #region fields

        /// <summary>
        /// Used both to fetch the connector package when the unpacked files are missing or outdated
        /// and to load action, system, connector and environment metadata on cache misses.
        /// </summary>
        private readonly IMetadataManager _metadataManager;

        /// <summary>
        /// Cache manager to the connectors
        /// </summary>
        private readonly IConnectorsCacheManager _connectorsCacheManager;

        /// <summary>
        /// Manager to the connector utilities
        /// </summary>
        private readonly IConnectorsUtils _connectorsUtils;

        /// <summary>
        /// Manager to the connectors data
        /// </summary>
        private readonly IConnectorsDataManager _connectorsDataManager;

        /// <summary>
        /// Receives the message of any failure in ExecuteConnectorAction before it is rethrown.
        /// </summary>
        private readonly IEventLogService _eventLogService;

        /// <summary>
        /// Runs the spreadsheet action itself once metadata is resolved and the package is on disk.
        /// </summary>
        private readonly IExcelConnectorEngine _excelConnectorEngine;
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="ExcelConnectorManager"/> class
        /// </summary>
        /// <param name="metadataManager"></param>
        /// <param name="connectorsCacheManager"></param>
        /// <param name="connectorsUtils"></param>
        /// <param name="connectorsDataManager"></param>
        /// <param name="eventLogService"></param>
        /// <param name="excelConnectorEngine"></param>
        public ExcelConnectorManager(IMetadataManager metadataManager, IConnectorsCacheManager connectorsCacheManager, IConnectorsUtils connectorsUtils, IConnectorsDataManager connectorsDataManager, IEventLogService eventLogService, IExcelConnectorEngine excelConnectorEngine)
        {
            this._metadataManager = metadataManager;
            this._connectorsCacheManager = connectorsCacheManager;
            this._connectorsUtils = connectorsUtils;
            this._connectorsDataManager = connectorsDataManager;
            this._eventLogService = eventLogService;
            this._excelConnectorEngine = excelConnectorEngine;
        }

        /// <summary>
        /// Interface connector Manager of Excel
        /// </summary>
        /// <param name="scope"></param>
        /// <param name="connectorActionGuid"></param>
        /// <param name="xpathContext"></param>
        /// <param name="appEntityGuid"></param>
        /// <param name="radicationNumber"></param>
        /// <param name="culture"></param>
        public void ExecuteConnectorAction(PrireNor.PAL.IScopeable scope, Guid connectorActionGuid, string xpathContext, Guid appEntityGuid, string radicationNumber, CultureInfo culture, long idWorkItem)
        {
            // Validation runs inside the try, so invalid arguments are also written to the event
            // log before they propagate.
            try
            {
                // Must run first: every later step relies on the action Guid, scope, entity Guid,
                // context and radication number being present.
                this.ValidateInfo(scope, connectorActionGuid, xpathContext, appEntityGuid, radicationNumber);

                this.ExecuteExcelConnectorAction(scope, connectorActionGuid, xpathContext, appEntityGuid, radicationNumber);
            }
            catch (Exception ex)
            {
                // Only the message is logged, not the stack trace; the original exception is
                // rethrown unchanged so callers still see its type.
                _eventLogService.WriteErrorInEventLog(ex.Message, EventLogEntryType.Error);
                throw;
            }
        }

        /// <summary>
        /// Static, so it is shared by every instance in the process. It serialises unpacking of
        /// connector packages, which write to a folder keyed by folder name and short version.
        /// </summary>
        private static readonly object _lockDeployedExcel = new object();

        #region Very specific methods

        /// <summary>
        /// Method to every single specific solution (QlikView, ExcelBot).
        /// </summary>
        /// <param name="scope">Contains the user credentials.</param>
        /// <param name="connectorActionGuid">Guid of the action to execute, it identify all the information regards the action.</param>
        /// <param name="xpathContext">XPath context to get the inputs and set the outputs.</param>
        /// <param name="appEntityGuid">Guid of the entity instance.</param>
        /// <param name="radicationNumber">Radication number of the case.</param>
        private void ExecuteExcelConnectorAction(PrireNor.PAL.IScopeable scope, Guid connectorActionGuid, string xpathContext, Guid appEntityGuid, string radicationNumber)
        {
            // Start empty so the catch block can tell whether the failure happened before the
            // action and connector were resolved.
            string connectorName = string.Empty;
            string actionName = string.Empty;

            try
            {
                // Load action
                ActionInstance action = this.LoadAction(connectorActionGuid);

                // Load system
                ConnectorSystem system = this.LoadSystem(action);

                // Load connector 
                Connector connector = this.LoadConnector(system);

                // Unpackage action files fi is neccesarry
                this.ValidateConnectorUnpackage(connector);

                // Find action
                Prirenor.Metadata.Connectors.Action connectorAction = this.FindAction(connector, action);
                // Captured before the null check, so a missing action leaves actionName null and
                // the catch takes the generic branch.
                actionName = connectorAction?.Name;
                if (connectorAction == null)
                {
                    // The action doesn't exist in this specific connector instance
                    throw new ApplicationException("Cannot find the action in the excel connector");
                }

                // load connector name 
                connectorName = connector.MetadataConnector.Name;

                // Map Input Values from Prirenor to connector
                JObject inputsValue = this._connectorsDataManager.GetJsonDataFromPrirenor(scope, action.InputMappingGuid, xpathContext, appEntityGuid, radicationNumber, connectorName, actionName);

                // ParentId.Value cannot be null here, because LoadConnector throws when the system
                // has no parent. The engine compares the runtime version again and may unpack once
                // more, separately from the IsDeployed check above.
                JObject outputValues = _excelConnectorEngine.ExecuteExcelAction(connector.InstallationPath, inputsValue, action.AllowErrorMapping, connector.MetadataConnector.Id, connector.MetadataConnector.RuntimeVersion, system.ConnectorSystemMetadata.ParentId.Value, connector.MetadataConnector.FolderName, connector.ShortVersion);

                // Map output values from connector to Prirenor
                this._connectorsDataManager.SetJsonDataToPrirenor(scope, action.OutputMappingGuid, xpathContext, appEntityGuid, radicationNumber, outputValues, connectorName, actionName);

            }
            catch (Exception ex)
            {
                // Both names are set only after the connector action is found, so an earlier
                // failure takes the first branch.
                if (string.IsNullOrEmpty(connectorName) || string.IsNullOrEmpty(actionName))
                {
                    string.Format("Error executing connector. {0}", ex);
                }
                else
                {
                    string.Format("Error executing the action {0} on connector {1}. {2}", actionName, connectorName, ex);
                }

                // Rethrow keeps the original stack; ExecuteConnectorAction logs it.
                throw;
            }
        }
        #endregion



        #region By Guid

        /// <summary>
        /// Validates input parameters
        /// </summary>
        /// <param name="scope"></param>
        /// <param name="connectorActionGuid"></param>
        /// <param name="xpathContext"></param>
        /// <param name="appEntityGuid"></param>
        /// <param name="radicationNumber"></param>
        private void ValidateInfo(PrireNor.PAL.IScopeable scope, Guid connectorActionGuid, string xpathContext, Guid appEntityGuid, string radicationNumber)
        {
            /* Validate parameters */
            if (connectorActionGuid.Equals(Guid.Empty))
            {
                // Checked before scope, so an empty action Guid is reported even when the other
                // arguments are also missing.
                throw new ArgumentException("connectorActionGuid");
            }
            if (scope == null)
            {
                throw new ArgumentNullException("scope");
            }

            // An empty entity Guid is rejected, but an empty xpath context or radication number is
            // allowed; only null is refused for those.
            if (appEntityGuid == Guid.Empty)
            {
                throw new ArgumentException("appEntityGuid is Empty");
            }

            if (xpathContext == null)
            {
                throw new ArgumentNullException("xpathContext");
            }

            if (radicationNumber == null)
            {
                throw new ArgumentNullException("radicationNumber");
            }
        }

        /// <summary>
        /// Validates if the package has been unpackaged
        /// </summary>
        /// <param name="connector"></param>
        private void ValidateConnectorUnpackage(Connector connector)
        {
            // Check if the package is already unpackaged
            if (!connector.IsDeployed)
            {
                // Double-checked lock: the outer test skips locking once the package is deployed,
                // and the inner test stops a second thread from unpacking again after waiting.
                lock (_lockDeployedExcel)
                {
                    if (!connector.IsDeployed)
                    {
                        // Takes the first package found for the connector. If there is none, null
                        // is passed on to UnpackageConnector.
                        ConnectorPackage package = this._metadataManager.GetByParentId<ConnectorPackage>(connector.MetadataConnector.Id, LoadType.FullLoad).FirstOrDefault();
                        this._connectorsUtils.UnpackageConnector(connector.MetadataConnector.FolderName, connector.ShortVersion, package);
                        // Set only after unpacking returns, so a throwing unpack leaves the cached
                        // connector marked as not deployed and the next call retries.
                        connector.IsDeployed = true;
                    }
                }
            }
        }

        /// <summary>
        /// Loads specific information about the action
        /// </summary>
        /// <param name="connectorActionGuid"></param>
        /// <returns></returns>
        private ActionInstance LoadAction(Guid connectorActionGuid)
        {
            // The action is cached by its own Guid. A metadata result is added to the cache
            // without a null check.
            ActionInstance actionCatchSystemResul = this._connectorsCacheManager.GetActionIfExist(connectorActionGuid);
            if (actionCatchSystemResul == null)
            {
                actionCatchSystemResul = this._metadataManager.GetById<ActionInstance>(connectorActionGuid, LoadType.FullLoad);
                this._connectorsCacheManager.Add(connectorActionGuid, actionCatchSystemResul);
            }
            return actionCatchSystemResul;
        }

        /// <summary>
        /// Loads specific information about the action
        /// </summary>
        /// <param name="action"></param>
        /// <returns></returns>
        private ConnectorSystem LoadSystem(ActionInstance action)
        {
            // Systems are cached by the system Guid, so the environment chosen here is fixed for
            // as long as the cache entry lives.
            ConnectorSystem systemCatchSystemResult = this._connectorsCacheManager.GetSystemDefinitionIfExist(action.ConnectorSystem);
            if (systemCatchSystemResult == null)
            {
                // Load the connector system metadata (Contains credentials, name, code etc)
                Prirenor.Metadata.Connectors.ConnectorSystem system = this._metadataManager.GetById<Prirenor.Metadata.Connectors.ConnectorSystem>(action.ConnectorSystem, LoadType.FullLoad);
                systemCatchSystemResult = new ConnectorSystem
                {
                    ConnectorSystemMetadata = system
                };

                // Obtain and set the current environment
                string currentEnvironmentName = this._connectorsUtils.GetCurrentEnvironmentTypeName();
                // The stored environment name is lower-cased before it is compared with the
                // current environment type name. Null entries are skipped and the first match
                // wins. If nothing matches, the result is Guid.Empty.
                Guid currentEnvironmentGuid = system.Environments.Where(environment => environment != null && environment.Environment.ToLower().Equals(currentEnvironmentName))
                    .Select(environment => environment.ConnectorSystemEnvironmentGuid)
                    .FirstOrDefault();
                // With no matching environment, CurrentEnvironment stays unset, but the system is
                // still cached.
                if (currentEnvironmentGuid != Guid.Empty)
                {
                    systemCatchSystemResult.CurrentEnvironment = this._metadataManager.GetById<ConnectorSystemEnvironment>(currentEnvironmentGuid, LoadType.FullLoad);
                }

                this._connectorsCacheManager.Add(action.ConnectorSystem, systemCatchSystemResult);
            }

            return systemCatchSystemResult;
        }

        /// <summary>
        /// Load specific information about the connector parent of the system and actions
        /// </summary>
        /// <param name="system"></param>
        /// <returns></returns>
        private Connector LoadConnector(ConnectorSystem system)
        {
            // A system without a parent connector cannot be executed, so this throws
            // InvalidOperationException instead of returning null.
            if (system.ConnectorSystemMetadata.ParentId.HasValue)
            {
                // Connectors are cached by the parent Guid, so all systems under one connector
                // share one Connector object and its IsDeployed flag.
                Connector connectorCatchResult = this._connectorsCacheManager.GetConnectorIfExist(system.ConnectorSystemMetadata.ParentId.Value);
                if (connectorCatchResult == null)
                {
                    // Load the connector (excelconnector) metadata (contains information about the package)
                    Prirenor.Metadata.Connectors.Connector connector = this._metadataManager.GetById<Prirenor.Metadata.Connectors.Connector>(system.ConnectorSystemMetadata.ParentId.Value, LoadType.FullLoad);
                    connectorCatchResult = new Connector
                    {
                        MetadataConnector = connector,
                        ShortVersion = GetShortVersion(connector.Version)
                    };
                    // The install path depends only on folder name and short version, so 2.3.0 and
                    // 2.3.7 share one folder.
                    connectorCatchResult.InstallationPath = this._connectorsUtils.GetConnectorPackagePath(connector.FolderName, connectorCatchResult.ShortVersion);

                    // Validates if the package exists unpackaged and does not need to be replaced
                    connectorCatchResult.IsDeployed = this._connectorsUtils.ExistConnectorOnFileSystem(connector.FolderName, connectorCatchResult.ShortVersion) && !this._connectorsUtils.ShouldReplacePackage(connector.FolderName, connectorCatchResult.ShortVersion, connector.Version);

                    this._connectorsCacheManager.Add(system.ConnectorSystemMetadata.ParentId.Value, connectorCatchResult);
                }

                return connectorCatchResult;
            }
            else
            {
                // The action doesn't have a connector parent we cannot execute it
                throw new InvalidOperationException("Cannot find connector data, the system doesn't has reference to it");
            }
        }

        /// <summary>
        /// Find the action in the connector
        /// </summary>
        /// <param name="connector"></param>
        /// <param name="action"></param>
        /// <returns></returns>
        private Prirenor.Metadata.Connectors.Action FindAction(Connector connector, ActionInstance action)
        {
            // Matches on the action definition Guid held by the instance, not on the instance
            // Guid. Returns null when the connector has no such action.
            return connector.MetadataConnector.Actions.Where(actionInConnector => actionInConnector.Guid.Equals(action.ActionGuid)).FirstOrDefault();
        }
        #endregion

        /// <summary>
        /// Gets the short version of the connector as a string
        /// </summary>
        /// <param name="version"></param>
        /// <returns></returns>
        private string GetShortVersion(string version)
        {
            string[] versionAux = version.Split('.');
            return versionAux[0] + "." + versionAux[1];
        }
    }
}
