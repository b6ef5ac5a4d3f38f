/*
 * Declares storage for metadata objects where Get and Delete need only a parent id, and PurgeAll
 * takes no id.
 */
using Prirenor.Interfaces.MetadataManager;
using System;

namespace PrireNor.WFES.ProcessEngine.AdhocProcesses
{
    public interface ILiveProcessSingleChildrenRepository<T> where T : MetadataObjectAdapter
    {
        T Get(Guid parentId);

        void Save(T objectValue);

        void Delete(Guid parentId);

        void PurgeAll();
    }
}
