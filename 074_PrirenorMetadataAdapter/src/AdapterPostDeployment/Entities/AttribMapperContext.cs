using System.Collections.Generic;
using Prirenor.DA.Defs;
using Prirenor.Metadata.Adapter.AdapterPostDeployment.Entities.Common;
using Prirenor.Metadata.Adapter.Interfaces;

namespace Prirenor.Metadata.Adapter.AdapterPostDeployment.Entities
{
    /// <summary>
    /// DataContext to build an AttribObject
    /// </summary>
    internal class AttribMapperContext
    {
        /// <summary>
        /// Gets the relation Guid id.
        /// </summary>
        /// <value>The relation Guid id.</value>
        public IRelationGuidId RelationGuidId { get; private set; }

        /// <summary>
        /// Gets the type of the data base.
        /// </summary>
        /// <value>The type of the data base.</value>
        public EProviderType DataBaseType { get; internal set; }

        /// <summary>
        /// Gets the attribute data type manager.
        /// </summary>
        /// <value>The attribute data type manager.</value>
        public IAdapterAttributeDataTypeResolver AttributeDataTypeResolver { get; private set; }

        /// <summary>
        /// Entities available while mapping attributes; the constructor stores the list reference
        /// it is given.
        /// </summary>
        public List<Metadata.Entities.Entity> Entities { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="AttribMapperContext"/> class.
        /// </summary>
        /// <param name="relationGuidId">The relation Guid id.</param>
        /// <param name="dataBaseType">Type of the data base.</param>
        /// <param name="attributeDataTypeResolver">The attribute data type manager.</param>
        public AttribMapperContext(IRelationGuidId relationGuidId, EProviderType dataBaseType, IAdapterAttributeDataTypeResolver attributeDataTypeResolver, List<Metadata.Entities.Entity> entities)
        {
            // Every value is set once here; only DataBaseType can be changed later, and only from
            // inside the assembly.
            RelationGuidId = relationGuidId;
            DataBaseType = dataBaseType;
            AttributeDataTypeResolver = attributeDataTypeResolver;
            Entities = entities;
        }
    }
}
