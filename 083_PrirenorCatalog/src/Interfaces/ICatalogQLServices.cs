/*
 * Minimal query and changeset contract; its ExecuteChangeSet takes only the JSON, without the
 * content and xpath flags of ICatalogQLProxy.
 */
using System.Collections.Generic;
using Prirenor.Catalog.Entities;

namespace Prirenor.Catalog.Interfaces
{
    public interface ICatalogQLServices
    {
        bool ExecuteChangeSet(string jsonChangeSet);
        string Query(string jsonQuery, bool loadIndexes = true);
        List<object> QueryAsObject(string jsonQuery, bool loadIndexes = true);
        string QueryJsonContent(string jsonQuery);
    }
}
