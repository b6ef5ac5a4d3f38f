using Prirenor.Metadata.Entities;
using System.Collections.Generic;

namespace Prirenor.Metadata.Adapter.AdapterPostDeployment.EntityTables
{
    /// <summary>
    /// Busines KEy contract
    /// </summary>
    internal interface IBusinessKeyScript
    {
        /// <summary>
        /// Get script to create business key
        /// </summary>
        /// <param name="entity">Entity</param>
        /// <param name="attribs">Attribs</param>
        /// <returns>List of script</returns>
        List<string> GetScripts(Entity entity, List<Attrib> attribs);
    }
}
