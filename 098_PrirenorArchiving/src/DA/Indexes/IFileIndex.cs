/*
 * Describes a file index that saves references from a case JSON under a catalog id, using the
 * archiving persistence configuration passed in.
 */
using System;
using System.Collections.Concurrent;
using Prirenor.Archiving.Util;
using Prirenor.DA;
using Prirenor.DA.Defs;

namespace Prirenor.Archiving.DA.Indexes
{
    public interface IFileIndex
    {
        void SaveReferences(Guid idCatalog, string jsonCase, QueryObjects.IArchivingPersistenceObject configuration);
    }
}
