/*
 * Settings holder for a catalog client: root, URLs, token, local database and connection, proxy,
 * timeout, client and usage type, environment, tracing and sync callbacks. Each Set...Settings
 * method configures one whole scenario in a single call, either a Catalog3 studio, engine,
 * deployment or no-project setup or Catalog2 migration.
 */
using System;
using Prirenor.Catalog.Entities;

namespace Prirenor.Catalog.Interfaces
{
    public interface ICatalogQLSettingsManager
    {
        /// <summary>
        /// Root is nullable, but the second on-premise studio setter, the cloud studio setter and
        /// the connection-string deployment setter take a non-null root.
        /// </summary>
        Guid? Root { get; set; }

        string Notification { get; set; }

        string BaseUrl { get; set; }

        string ServiceUrl { get; set; }

        string ClientVersion { get; set; }

        string SQLLiteDatabaseName { get; set; }

        bool UseLocalDatabaseOnPremisesForStudio { get; set; }

        TokenInfo TokenInformation { get; set; }

        bool IsWorkingOffLine { get; set; }

        string StringConnection { get; set; }

        bool IsOracle { get; set; }

        int ServerTimeOut { get; set; }

        CatalogClientType CatalogClientType { get; set; }

        CatalogType CatalogUsageType { get; set; }

        CatalogEnvironment CatalogEnvironment { get; set; }

        /// <summary>
        /// Each sync callback appears both as a settable handler property and as an event of the
        /// same delegate type.
        /// </summary>
        OnSyncObjectsTree OnSyncObjectsTreeHandler { get; set; }

        event OnSyncObjectsTree OnSyncObjectsTree;

        OnSyncSplit OnSyncSplitHandler { get; set; }

        event OnSyncSplit OnSyncSplit;

        /// <summary>
        /// Proxy settings are held as separate fields; ProxyType is a string, not an enum.
        /// </summary>
        string ProxyUsername { get; set; }
        string ProxyPassword { get; set; }
        string ProxyHost { get; set; }
        int ProxyPort { get; set; }
        string ProxyType { get; set; }

        /// <summary>
        /// Get-only, so it cannot be set through this interface.
        /// </summary>
        long ChangesetMaxLength { get; }

        bool EnableTraces { get; set; }

        bool EnableServerTraces { get; set; }

        /// <summary>
        /// This overload takes no connection string or root. The second one adds stringConnection,
        /// isOracle and root before the same optional names.
        /// </summary>
        void SetStudioOnPremiseCatalog3Settings(bool isInProduction, string serverName = null, string projectName = null, string databaseName = null, string clientVersion = null);

        void SetEngineOnPremiseCatalog3Settings(bool isInProduction);

        void SetStudioOnPremiseCatalog3Settings(bool isInProduction, string stringConnection, bool isOracle, Guid root, string serverName = null, string projectName = null, string databaseName = null, string clientVersion = null);

        void SetStudioCloudCatalog3Settings(bool isInProduction, Guid root, string cloudUrl, TokenInfo token = null);
        
        /// <summary>
        /// With no argument, environment defaults to Development. The overload below takes a
        /// connection string, an Oracle flag and a root instead.
        /// </summary>
        void SetDeploymentOnPremiseCatalog3Settings(CatalogEnvironment environment = CatalogEnvironment.Development);

        void SetDeploymentOnPremiseCatalog3Settings(string stringConnection, bool isOracle, Guid root);

        void SetMigratorCatalog2Settings();

        /// <summary>
        /// Every parameter after IsOnPremise and isInProduction is optional and defaults to null.
        /// </summary>
        void SetStudioNoProjectCatalog3Settings(bool IsOnPremise, bool isInProduction, string provider = null, Guid? root = null, string connectionString = null, string cloudUrl = null);

        bool IsCloud();
        /// <summary>
        /// clientVersion defaults to null, as in the studio setters.
        /// </summary>
        void SetClientVersion(string clientVersion = null);
    }
}
