/*
 * Internal store contract that runs change sets and answers Select queries as strings, with index
 * loading on by default.
 */
using Prirenor.Catalog.Entities;

namespace Prirenor.Catalog.Interfaces
{
    internal interface IQLDataStore
    {
        bool ExecuteChangeSet(ChangeSet changeSet);

        string Query(Select select, bool loadIndexes = true);

        string QueryJsonContent(Select select);
    }
}
