/*
 * Declares storage for metadata objects that can sit several under one parent, so reads, deletes
 * and purges are keyed by parent id, with GetTask looking up by task id alone.
 */
using Prirenor.Interfaces.MetadataManager;
using System;
using System.Collections.Generic;

namespace PrireNor.WFES.ProcessEngine.AdhocProcesses
{
    public interface ILiveProcessMultipleChildrenRepository<T> where T : MetadataObjectAdapter
    {
        IList<T> GetAll(Guid parentId);

        T Get(Guid parentId, Guid objectId);
        T GetTask(Guid guidAdHocTask);

        void Create(T objectValue);

        void Update(T objectValue);

        void Delete(Guid parentId, Guid objectId);

        void PurgeAll(Guid parentId);
    }
}
