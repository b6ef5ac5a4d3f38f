/*
 * Declares a cache keyed by root Guid. GetCache and the indexer hand back an IRootCache for a
 * root. The other members take that root plus objects, Guid lists or system metadata.
 */
using System;
using System.Collections.Generic;
using Prirenor.Cloud.Catalog.Common;
using Prirenor.Cloud.Catalog.Common.SystemMetadata;

namespace Prirenor.Cloud.Catalog.Client.Cache
{
    public interface ICatalogClientCache
    {
        /// <summary>
        /// systemObjects is optional and defaults to null. SetSystemMetadata is the only other
        /// member here that accepts SystemObjects for a root.
        /// </summary>
        IRootCache GetCache(Guid root, SystemObjects systemObjects = null);
        IRootCache this[Guid root] { get; }
        void UpdateObjectsInCache(Guid root, List<CatalogObject> objects);
        void RemoveObjectsInCache(Guid root, List<CatalogObject> objects);
        void UpdateDeploymentStateInCache(Guid root, IList<Guid> objects, bool isInProductionState, bool usePreviousValue);
        void CommitDeploymentStateInCache(Guid root, IList<Guid> objects);
        void RollbackDeploymentStateInCache(Guid root, IList<Guid> objects);
        void SetSystemMetadata(Guid root, SystemObjects objects);
    }
}
