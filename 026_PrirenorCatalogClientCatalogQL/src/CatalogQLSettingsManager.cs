/*
 * Holds the connection and mode settings that other client classes read, such as WebRequestUtil
 * checking CatalogClientType. The constructor reads the REST service URL and the change-set size
 * limit from ISettingsReader. It then sets a Studio, Development, Catalog2Local default. Each Set…
 * method afterwards switches to one usage mode by overwriting the usage type, client type and, in
 * most cases, environment, root and connection data. Some of these methods get the workspace root
 * and connection from the metadata persister and connection provider instead of parameters.
 * IsCloud is derived from the current client type and usage type, so it changes whenever a Set…
 * method runs. Two events are exposed through public handler properties that also hold their
 * subscribers.
 */
using System;
using System.Linq;
using Prirenor.Catalog.Entities;
using Prirenor.Catalog.Interfaces;
using Prirenor.Catalog.Server.SystemMetadata.Persister;
using Prirenor.Injection.Attributes;
using Prirenor.Settings;

namespace Prirenor.Catalog.Client.CatalogQL
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    internal class CatalogQLSettingsManager : ICatalogQLSettingsManager
    {
        internal const string REST_SERVICE_URL_KEY = "RestServiceUrl";
        internal const string CHANGESET_MAX_LENGTH_KEY = "ChangesetMaxLength";

        private ISystemMetadataPersister _systemMetadataPersister;

        public Guid? Root { get; set; }
        public string Notification { get; set; }
        public string BaseUrl { get; set; }
        public string ServiceUrl { get; set; }
        public string ClientVersion { get; set; }
        public string SQLLiteDatabaseName { get; set; }
        public TokenInfo TokenInformation { get; set; }
        public bool IsWorkingOffLine { get; set; }
        public string StringConnection { get; set; }
        public bool IsOracle { get; set; }
        public bool UseLocalDatabaseOnPremisesForStudio { get; set; }
        public int ServerTimeOut { get; set; }
        public string ProxyUsername { get; set; }
        public string ProxyPassword { get; set; }
        public string ProxyHost { get; set; }
        public int ProxyPort { get; set; }
        public string ProxyType { get; set; }
        /// <summary>
        /// Assigned only in the constructor. A missing or non-numeric setting leaves it at 0.
        /// </summary>
        public long ChangesetMaxLength { get; private set; }
        public bool EnableTraces { get; set; }
        public bool EnableServerTraces { get; set; }
        public CatalogClientType CatalogClientType { get; set; }
        public CatalogType CatalogUsageType { get; set; }
        public CatalogEnvironment CatalogEnvironment { get; set; }
        /// <summary>
        /// The event below stores its subscribers in this public property. Code that assigns the
        /// property directly replaces every subscriber added through the event.
        /// </summary>
        public OnSyncObjectsTree OnSyncObjectsTreeHandler { get; set; }
        public event OnSyncObjectsTree OnSyncObjectsTree
        {
            add
            {
                // Adding a delegate that is already in the invocation list is ignored, so
                // subscribing the same handler twice still invokes it once. Remove has no such
                // check; removing an absent handler leaves the list as it was.
                if (OnSyncObjectsTreeHandler == null || !OnSyncObjectsTreeHandler.GetInvocationList().Contains(value))
                {
                    OnSyncObjectsTreeHandler += value;
                }
            }
            remove
            {
                OnSyncObjectsTreeHandler -= value;
            }
        }

        public OnSyncSplit OnSyncSplitHandler { get; set; }
        public event OnSyncSplit OnSyncSplit
        {
            add
            {
                // Same one-subscription rule as OnSyncObjectsTree.
                if (OnSyncSplitHandler == null || !OnSyncSplitHandler.GetInvocationList().Contains(value))
                {
                    OnSyncSplitHandler += value;
                }
            }
            remove
            {
                OnSyncSplitHandler -= value;
            }
        }

        private ISettingsReader _settingsReader;
        private IConnectionProvider _connectionProvider;

        public CatalogQLSettingsManager(ISettingsReader settingsReader, ISystemMetadataPersister systemMetadataPersister, IConnectionProvider connectionProvider)
        {
            _settingsReader = settingsReader;
            _systemMetadataPersister = systemMetadataPersister;
            _connectionProvider = connectionProvider;
            ServiceUrl = GetServiceUrlFromSettings();
            long changesetMaxLength;
            // TryParse leaves changesetMaxLength at 0 on failure, so "abc" or an empty setting
            // both give 0.
            ChangesetMaxLength = long.TryParse(_settingsReader.GetSetting(CHANGESET_MAX_LENGTH_KEY), out changesetMaxLength) ? changesetMaxLength : 0;

            // Defaults until one of the Set methods is called: a studio client in the development
            // environment.
            CatalogUsageType = CatalogType.Catalog2Local;
            CatalogEnvironment = CatalogEnvironment.Development;
            CatalogClientType = CatalogClientType.Studio;
        }

        /// <summary>
        /// Studio and CollaborationTools count as cloud only when the usage type is
        /// Catalog3DesktopCloud. For example, a Studio client after SetStudioCloudCatalog3Settings
        /// returns true, and after either SetStudioOnPremiseCatalog3Settings it returns false.
        /// Engine, ManagementConsole and unknown types always return false.
        /// </summary>
        public bool IsCloud()
        {
            switch (CatalogClientType)
            {
                case CatalogClientType.Cloud:
                    return true;
                case CatalogClientType.Engine:
                case CatalogClientType.ManagementConsole:
                    return false;
                case CatalogClientType.Studio:
                case CatalogClientType.CollaborationTools:
                    return (CatalogUsageType == CatalogType.Catalog3DesktopCloud);
                default:
                    return false;
            }
        }

        /// <summary>
        /// Workspace root, connection string and Oracle flag come from the persister and connection
        /// provider at call time. They are not re-read later, so a connection change after this
        /// call needs another Set call.
        /// </summary>
        public void SetStudioOnPremiseCatalog3Settings(bool isInProduction, string serverName = null, string projectName = null, string databaseName = null, string clientVersion = null)
        {
            CatalogUsageType = CatalogType.Catalog3DesktopOnPremise;
            CatalogClientType = CatalogClientType.Studio;
            CatalogEnvironment = isInProduction ? CatalogEnvironment.Production : CatalogEnvironment.Development;
            Root = _systemMetadataPersister.GetWorkSpaceGuid();
            StringConnection = _connectionProvider.GetConnectionString();
            IsOracle = _connectionProvider.IsOracleDb();
            ClientVersion = clientVersion;
            SQLLiteDatabaseName = GetSQLDatabaseName(serverName, projectName, databaseName);
        }

        /// <summary>
        /// Same mode as the overload above, but the caller supplies root, connection string and
        /// Oracle flag. Nothing is read from the persister or connection provider.
        /// </summary>
        public void SetStudioOnPremiseCatalog3Settings(bool isInProduction, string stringConnection, bool isOracle, Guid root, string serverName = null, string projectName = null, string databaseName = null, string clientVersion = null)
        {
            CatalogUsageType = CatalogType.Catalog3DesktopOnPremise;
            CatalogClientType = CatalogClientType.Studio;
            CatalogEnvironment = isInProduction ? CatalogEnvironment.Production : CatalogEnvironment.Development;
            Root = root;
            StringConnection = stringConnection;
            IsOracle = isOracle;
            ClientVersion = clientVersion;
            SQLLiteDatabaseName = GetSQLDatabaseName(serverName, projectName, databaseName);
        }

        /// <summary>
        /// Engine mode uses the workspace configured for the catalog, not the work-space GUID used
        /// by the studio overloads. ClientVersion and SQLLiteDatabaseName keep their previous
        /// values.
        /// </summary>
        public void SetEngineOnPremiseCatalog3Settings(bool isInProduction)
        {
            CatalogUsageType = CatalogType.Catalog3WebOnPremise;
            CatalogClientType = CatalogClientType.Engine;
            CatalogEnvironment = isInProduction ? CatalogEnvironment.Production : CatalogEnvironment.Development;

            Root = _systemMetadataPersister.GetWorkSpaceForCatalogConfig();
            StringConnection = _connectionProvider.GetConnectionString();
            IsOracle = _connectionProvider.IsOracleDb();
        }

        /// <summary>
        /// CatalogEnvironment is not assigned here and keeps whatever an earlier call or the
        /// constructor set. A null token leaves any earlier TokenInformation in place instead of
        /// clearing it.
        /// </summary>
        public void SetStudioCloudCatalog3Settings(bool isInProduction, Guid root, string cloudUrl, TokenInfo token = null)
        {
            CatalogUsageType = CatalogType.Catalog3DesktopCloud;
            CatalogClientType = CatalogClientType.Studio;
            Root = root;
            BaseUrl = cloudUrl;
            if (token != null)
            {
                TokenInformation = token;
            }
        }

        public void SetDeploymentOnPremiseCatalog3Settings(string stringConnection, bool isOracle, Guid root)
        {
            // Management console mode with caller-supplied connection data; the environment is
            // always Development.
            CatalogUsageType = CatalogType.Catalog3DesktopOnPremise;
            CatalogClientType = CatalogClientType.ManagementConsole;
            CatalogEnvironment = CatalogEnvironment.Development;
            Root = root;
            StringConnection = stringConnection;
            IsOracle = isOracle;
        }

        /// <summary>
        /// Same mode with the environment chosen by the caller and connection data read from the
        /// providers.
        /// </summary>
        public void SetDeploymentOnPremiseCatalog3Settings(CatalogEnvironment environment = CatalogEnvironment.Development)
        {
            CatalogUsageType = CatalogType.Catalog3DesktopOnPremise;
            CatalogClientType = CatalogClientType.ManagementConsole;
            CatalogEnvironment = environment;
            Root = _systemMetadataPersister.GetWorkSpaceForCatalogConfig();
            StringConnection = _connectionProvider.GetConnectionString();
            IsOracle = _connectionProvider.IsOracleDb();
        }

        public void SetMigratorCatalog2Settings()
        {
            // Reverts to Catalog2Local, the constructor's usage type, but as a management console
            // using the work-space GUID.
            CatalogUsageType = CatalogType.Catalog2Local;
            CatalogClientType = CatalogClientType.ManagementConsole;
            CatalogEnvironment = CatalogEnvironment.Development;
            Root = _systemMetadataPersister.GetWorkSpaceGuid();
            StringConnection = _connectionProvider.GetConnectionString();
            IsOracle = _connectionProvider.IsOracleDb();
        }

        /// <summary>
        /// Studio without a project: on-premise takes the given connection, cloud the given url.
        /// </summary>
        public void SetStudioNoProjectCatalog3Settings(bool IsOnPremise, bool isInProduction, string provider = null, Guid? root = null, string connectionString = null, string cloudUrl = null)
        {
            // Root is assigned even when null. Only the branch's own fields change: the on-premise
            // branch leaves BaseUrl as it was, and the cloud branch leaves StringConnection and
            // IsOracle as they were.
            CatalogUsageType = IsOnPremise ? CatalogType.Catalog3DesktopOnPremise : CatalogType.Catalog3DesktopCloud;
            CatalogClientType = CatalogClientType.Studio;
            CatalogEnvironment = isInProduction ? CatalogEnvironment.Production : CatalogEnvironment.Development;
            Root = root;
            if (IsOnPremise)
            {
                StringConnection = connectionString;
                // Case-insensitive substring test, so a provider text containing "oracle" in any
                // casing gives true. A null or empty provider gives false.
                IsOracle = !string.IsNullOrEmpty(provider) && provider.IndexOf("Oracle", StringComparison.OrdinalIgnoreCase) >= 0;
            }
            else
            {
                BaseUrl = cloudUrl;
            }
        }

        public void SetClientVersion(string clientVersion = null)
        {
            ClientVersion = clientVersion;
        }

        private string GetServiceUrlFromSettings()
        {
            string serviceUrl = _settingsReader.GetSetting(REST_SERVICE_URL_KEY);
            // Appends a trailing slash when one is missing, so "abc" becomes "abc/". Null, empty
            // or whitespace values are returned unchanged.
            if (!string.IsNullOrWhiteSpace(serviceUrl) && serviceUrl[serviceUrl.Length - 1] != '/')
            {
                // if forget to put bar in the end of URL
                serviceUrl += "/";
            }

            return serviceUrl;
        }

        private string GetSQLDatabaseName(string serverName, string projectName, string databaseName)
        {
            // Joins each non-empty part with a trailing hyphen, then strips backslashes, colons
            // and slashes. For example, server "srv\inst", project "P" and no database give
            // "srv\inst-P-", then "srvinst-P-". All parts empty gives an empty string.
            return ((!String.IsNullOrEmpty(serverName) ? serverName + "-" : "") +
                    (!String.IsNullOrEmpty(projectName) ? projectName + "-" : "") +
                    (!String.IsNullOrEmpty(databaseName) ? databaseName + "-" : "")).Replace("\\", string.Empty)
                    .Replace(":", string.Empty).Replace("/", string.Empty);
        }
    }
}
