/*
 * Describes a catalog index that saves references taken from a case JSON under a catalog id, and
 * queries that return Guid lists by an int or a Guid index id, through a given provider.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using Prirenor.DA;
using Prirenor.DA.Defs;

namespace Prirenor.Archiving.DA.Indexes
{
    public interface ICatalogIndex
    {
        void SaveReferences(IDataProvider catalogProvider, Guid idCatalog, string jsonCase);

        List<Guid> Query(IDataProvider catalogProvider, int indexId);

        List<Guid> Query(IDataProvider catalogProvider, Guid indexId);
    }
}
