using System;
using System.Collections.Generic;
using Prirenor.Cloud.Catalog.Client;

namespace Prirenor.Catalog.EntityConverters
{
    /// <summary>
    /// Builds and keeps one catalog client configuration per workspace root and environment
    /// (false = on-premise, true = cloud) for the desktop proxy.
    /// </summary>
    public interface ICatalogConfiguration
    {
        CatalogClientConfiguration GetConfiguration(Action actionOnDatabaseCreated, Guid root, bool isCloud, Action<List<Cloud.Catalog.Common.CatalogObject>> SyncData, Action<int, int> SyncSplit);

        void ResetDefaultInstance(Guid root, bool isCloud);

        /// <summary>
        /// Refreshes the token and notification header of an existing configuration.
        /// </summary>
        void UpdateVolatileDataConfiguration(Guid root, bool isCloud);
    }
}
