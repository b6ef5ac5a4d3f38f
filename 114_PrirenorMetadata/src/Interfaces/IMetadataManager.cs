/*
 * Generic contract for reading metadata objects by id, parent, name or kind, for saving and
 * deleting them, and for grouping writes in a change set. SaveResources shows the order:
 * BeginChangeSet, then Save for each object, then CommitChangeSet, or RollbackChangeSet if any
 * save throws.
 */
using System;
using System.Collections.Generic;
using Prirenor.Interfaces.MetadataManager;

namespace Prirenor.Metadata.Interfaces
{
    /// <summary>
    /// Reads and writes typed metadata objects in the catalog, inside an optional change set.
    /// </summary>
    public interface IMetadataManager
    {
        T GetById<T>(Guid id, LoadType loadType) where T : MetadataObjectAdapter;

        T GetById<T>(Guid id) where T : MetadataObjectAdapter;

        bool ExistsById<T>(Guid id) where T : MetadataObjectAdapter;

        /// <summary>
        /// A null parentId asks for the objects that have no parent, as GetExtendedResources does.
        /// </summary>
        List<T> GetByParentId<T>(Guid? parentId, LoadType loadType = LoadType.FullLoad) where T : MetadataObjectAdapter;

        T GetByName<T>(string name, Guid? parentId, LoadType loadType) where T : MetadataObjectAdapter;

        List<T> GetAll<T>(LoadType loadType) where T : MetadataObjectAdapter;

        void Save(MetadataObjectAdapter metadataObject);

        void Delete(Guid id, bool checkReferences);

        void BeginChangeSet();

        void CommitChangeSet();

        void RollbackChangeSet();
    }
}
