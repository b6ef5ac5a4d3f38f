using Prirenor.Metadata.Entities;
using System;

namespace Prirenor.Metadata.Adapter.AdapterPostDeployment.EntityTables
{
    /// <summary>
    /// Attribute Script contract
    /// </summary>
    internal interface IAttribScript
    {
        /// <summary>
        /// Get Script to ceate attribute field for the table
        /// </summary>
        /// <param name="entity">Entity</param>
        /// <param name="attrib">Attrib</param>
        /// <returns>Script</returns>
        string GetScript(Entity entity, Attrib attrib, string tablename);
    }
}
