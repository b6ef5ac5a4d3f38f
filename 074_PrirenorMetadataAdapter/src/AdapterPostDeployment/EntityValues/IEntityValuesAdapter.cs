using Prirenor.DA;
using Prirenor.Metadata.Adapter.AdapterPostDeployment.Entities.Relational;
using Prirenor.Metadata.Adapter.Interfaces;
using System.Collections.Generic;
using Prirenor.Metadata.Adapter.AdapterPostDeployment.EntityValues.Entities.Relational;

namespace Prirenor.Metadata.Adapter.AdapterPostDeployment.EntityValues
{
    /// <summary>
    /// Interface for adapter for values of metadata for Entities.
    /// </summary>
    internal interface IEntityValuesAdapter : IAdapter
    {
        /// <summary>
        /// Gets or sets the relational tables for Entity
        /// </summary>
        IEnumerable<EntityRelationalAdapter> RelationalEntities { set; }

        /// <summary>
        /// Gets or sets the relational tables for Attributes.
        /// </summary>
        IEnumerable<AttribRelationalAdapter> RelationalAttribs { set; }

        /// <summary>
        /// Builds the relational rows for entity values from a catalog set, using the relation guid
        /// and id mapping and the given configuration; isDeployment marks whether the call is part
        /// of a deployment.
        /// </summary>
        IEnumerable<IRelationalObject> GetRelationalObjects(CatalogObjectsSet catalogObjectsSet,
            IRelationGuidId relationGuidId, CConfiguration cConfiguration, bool isDeployment);


        /// <summary>
        /// Same inputs as GetRelationalObjects, but builds the rows for entity values used as
        /// parameters.
        /// </summary>
        IEnumerable<IRelationalObject> 
            GetRelationalObjectsToEntityValuesParameter(
                CatalogObjectsSet catalogObjectsSet, IRelationGuidId relationGuidId, CConfiguration cConfiguration, bool isDeployment);
    }
}
