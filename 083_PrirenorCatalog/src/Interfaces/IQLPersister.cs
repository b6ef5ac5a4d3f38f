using Prirenor.Catalog.Entities;
using System.Collections.Generic;

namespace Prirenor.Catalog.Interfaces
{
    /// <summary>
    /// QLPersister Interface
    /// </summary>
    public interface IQLPersister
    {
        /// <summary>
        /// Executes a changeSet with queries from QL
        /// </summary>
        /// <param name="changeSet">The change set</param>
        /// <returns>True if everything is ok</returns>
        bool ExecuteChangeSet(ChangeSet changeSet);

        /// <summary>
        /// Execute a SELECT query
        /// </summary>
        /// <param name="select">The SELECT statement</param>
        /// <returns>The catalog objects collection</returns>
        List<CatalogObject> Query(Select select, bool loadIndexes = true);

        /// <summary>
        /// Stores content for the given catalog objects; despite the parameter name, it takes a
        /// list of objects rather than a ChangeSet.
        /// </summary>
        void SaveContentResolved(List<CatalogObject> changeSet);
    }
}
