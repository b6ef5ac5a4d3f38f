using System;
using Prirenor.Catalog.Entities;
using Prirenor.Catalog.Interfaces;
using Prirenor.Interfaces.MetadataManager;

namespace Prirenor.Metadata.Interfaces
{
    /// <summary>
    /// The change set form of the metadata manager's writes (create a change set, save or delete
    /// in it, commit it), over the manager's own open change set: CreateChangeSet begins it and
    /// Commit commits it, so one such change set is open at a time.
    /// </summary>
    public static class MetadataManagerChangeSetExtensions
    {
        public static IChangeSet CreateChangeSet(this IMetadataManager metadataManager)
        {
            metadataManager.BeginChangeSet();
            return new ChangeSet();
        }

        /// <summary>
        /// Saves a metadata object; with a null change set it is saved on its own.
        /// </summary>
        public static void Save(this IMetadataManager metadataManager, object metadataObject, IChangeSet changeSet)
        {
            metadataManager.Save((MetadataObjectAdapter)metadataObject);
        }

        /// <summary>
        /// Deletes the object with that id without checking references (as the callers of
        /// Delete(id, false) do); with a null change set it is deleted on its own.
        /// </summary>
        public static void Delete(this IMetadataManager metadataManager, Guid id, IChangeSet changeSet)
        {
            metadataManager.Delete(id, false);
        }

        public static void Commit(this IMetadataManager metadataManager, IChangeSet changeSet)
        {
            metadataManager.CommitChangeSet();
        }
    }
}
