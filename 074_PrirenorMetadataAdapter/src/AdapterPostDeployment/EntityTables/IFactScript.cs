using Prirenor.Metadata.Entities;
using System.Collections.Generic;

namespace Prirenor.Metadata.Adapter.AdapterPostDeployment.EntityTables
{
    /// <summary>
    /// Fact Script contract
    /// </summary>
    internal interface IFactScript
    {
        /// <summary>
        /// Get script for Fact
        /// </summary>
        /// <param name="entities">List of Entity</param>
        /// <param name="fact">Fact</param>
        /// <returns>List of scrpt</returns>
        List<string> GetScripts(List<Entity> entities, Fact fact);
    }
}
