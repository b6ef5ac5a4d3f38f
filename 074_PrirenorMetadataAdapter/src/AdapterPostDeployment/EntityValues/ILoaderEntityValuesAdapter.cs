/*
 * Loads entity values for already adapted relational entities and attributes, using the database
 * configuration passed in. The values come back grouped in one EntityValuesRelationalSetAdapter.
 * Both methods take the same three inputs and differ only in which set they load.
 */
using Prirenor.DA;
using Prirenor.Metadata.Adapter.AdapterPostDeployment.Entities.Relational;
using Prirenor.Metadata.Adapter.AdapterPostDeployment.EntityValues.Entities.Relational;
using Prirenor.Metadata.Adapter.AdapterPostDeployment.EntityValues.Entities.Relational.Set;
using System.Collections.Generic;
using System.ComponentModel.Design;

namespace Prirenor.Metadata.Adapter.AdapterPostDeployment.EntityValues
{
    /// <summary>
    /// Interface for adapter for values of Entity metadata.
    /// </summary>
    internal interface ILoaderEntityValuesAdapter
    {
        EntityValuesRelationalSetAdapter LoadData(IEnumerable<EntityRelationalAdapter> relationalAdaptedEntities,
            IEnumerable<AttribRelationalAdapter> relationalAdaptedAttribs,
            CConfiguration dbConfig);

        /// <summary>
        /// Same inputs as LoadData, but loads the parameter-entity variant of the value set.
        /// </summary>
        EntityValuesRelationalSetAdapter LoadDataParameterEntities(
            IEnumerable<EntityRelationalAdapter> relationalAdaptedEntities,
            IEnumerable<AttribRelationalAdapter> relationalAdaptedAttribs,
            CConfiguration dbConfig);
    }
}
