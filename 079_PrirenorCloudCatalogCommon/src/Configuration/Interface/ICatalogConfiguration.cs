using System;
using Prirenor.Cloud.Catalog.Common.Enum;

namespace Prirenor.Cloud.Catalog.Common.Configuration.Interface
{
    /// <summary>
    /// Catalog configuration keys
    /// </summary>
    public interface ICatalogConfiguration : IConfiguration
    {
        /// <summary>
        /// Settable, unlike most members, so the environment can be assigned after the
        /// configuration is loaded.
        /// </summary>
        EnvironmentType Environment { get; set; }
        string GetConnectionString();
        string GetConnectionString(string serverName, string database);
        /// <summary>
        /// Returns the shardlet key for the current context as a Guid.
        /// </summary>
        Guid GetCurrentShardletKey();
        bool ProcessReferences { get; }

        /// <summary>
        /// Gets a boolean that indicates whether the application must compress text on column persistence.
        /// </summary>
        bool UseCompressionOnPersistence { get; }

        /// <summary>
        /// Gets a boolean that indicates whether the application must compress text on column transport.
        /// </summary>
        bool UseCompressionOnTransport { get; }

        /// <summary>
        /// Gets a boolean that indicates whether the application must use UTF8 when compressing text on persistence
        /// </summary>
        bool UseUTF8OnPersistence { get; }

        /// <summary>
        /// Gets a boolean that indicates whether the application is going to process text persistence statistics
        /// </summary>
        bool ServerPersistenceStatisticsEnabled { get; }

        /// <summary>
        /// Gets the size of text that is going to be processed on column persistence statistics (compression or UTF8 persistence)
        /// </summary>
        int CompressionThreshold { get; }

        /// <summary>
        /// Gets a boolean that indicates whether is going to use Transaction Log
        /// </summary>
        bool UseTransactionLog { get; }

        string ShardConnectionString { get; }
        string ArchivingConnectionString { get; }
        string BlobContainer { get; }
        int MaxCleaningExecutionCycles { get; }
        int LockObjectIntervalSeconds { get; }
        /// <summary>
        /// Together with NumOfChangesetsToSplitSync, this bounds how much a single synchronization
        /// returns before it is split.
        /// </summary>
        int MaxSizeToSplitSync { get; }
        int NumOfChangesetsToSplitSync { get; }
        bool EnableTraces { get; }
        string EmailsCatalogGroup { get; }
        /// <summary>
        /// Settable switch that selects the type set used by version 11.2.
        /// </summary>
        bool UseTypesFromVersion_11_2 { get; set; }
        bool InvokedFromCatalogClient { get; set; }
        bool UseLocalDataBase { get; }
        int NumOfRowsToSplitPackage { get; }
    }
}
