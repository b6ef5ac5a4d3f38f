/*
 * Declares the cache that ICatalogClientCache hands out for one root. Get and Set read and write
 * RootCacheObject entries. The update, remove and deployment-state members repeat those of
 * ICatalogClientCache without the root argument.
 */
using System;
using System.Collections.Generic;
using Prirenor.Cloud.Catalog.Common;
using Prirenor.Cloud.Catalog.Common.Processor.XPath;

namespace Prirenor.Cloud.Catalog.Client.Cache
{
    public interface IRootCache
    {
        RootCacheObject Get(Guid root, Guid objectId);
        void Set(RootCacheObject rootCacheObject);
        IRootCache GetCache();
        void UpdateObjectsInCache(List<CatalogObject> objects);
        void RemoveObjectsInCache(List<CatalogObject> objects);
        void UpdateDeploymentStateInCache(IList<Guid> objects, bool isInProductionState, bool usePreviousValue);
        void CommitDeploymentStateInCache(IList<Guid> objects);
        void RollbackDeploymentStateInCache(IList<Guid> objects);
        /// <summary>
        /// The result is a nullable Guid, so callers must handle a null return.
        /// </summary>
        Guid? GetEntityGuidByName(string name);
        /// <summary>
        /// synchronizeContentAction is a callback taking a Guid, an int and a Guid-to-CatalogObject
        /// dictionary, and changesetObjects is passed beside it. reEntry defaults to false and
        /// appears only on this member.
        /// </summary>
        XPathFinding GetChildElementByName(Guid root, Guid parent, string name,
            Action<Guid, int, Dictionary<Guid, CatalogObject>> synchronizeContentAction,
            List<CatalogObject> changesetObjects, bool reEntry = false);
        /// <summary>
        /// Takes the same callback and changeset list as GetChildElementByName but has no reEntry
        /// flag. It returns a nullable Guid rather than an XPathFinding.
        /// </summary>
        Guid? GetRelatedEntityForObject(Guid root, Guid id,
            Action<Guid, int, Dictionary<Guid, CatalogObject>> synchronizeContentAction,
            List<CatalogObject> changesetObjects);
    }
}
