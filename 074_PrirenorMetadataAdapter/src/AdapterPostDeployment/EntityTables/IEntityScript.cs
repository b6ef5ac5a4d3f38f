using Prirenor.Metadata.Entities;
using System.Collections.Generic;

namespace Prirenor.Metadata.Adapter.AdapterPostDeployment.EntityTables
{
    /// <summary>
    /// Entity contract declaration for Create script and insert directly in the database
    /// </summary>
    internal interface IEntityScript
    {
        /// <summary>
        /// Get script for entity
        /// </summary>
        /// <param name="entity">Catalog entity</param>
        /// <returns>List of string</returns>
        List<string> GetScripts(Entity entity, int ident, string tablename);
    }
}
