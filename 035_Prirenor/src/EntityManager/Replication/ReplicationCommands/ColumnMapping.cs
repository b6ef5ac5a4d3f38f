using System;
using System.Collections.Generic;
using PrireNor.EntityManager.MD;
using PrireNor.Defs.EntityManager.MD;
using PrireNor.PAL;

namespace PrireNor.EntityManager.Replication.ReplicationCommands
{
    /// <summary>
    /// Structure mapping the related source attribute with the temp table column
    /// </summary>
    internal struct AttributeMapping
    {
        /// <summary>
        /// Attribute name
        /// </summary>
        public string AttributeName;

        /// <summary>
        /// Temp Table column name
        /// </summary>
        public string DestColumnName;        
    }


    /// <summary>
    /// Structure that contains temp table column and source attribute mapping
    /// </summary>
    internal struct ColumnMapping
    {
        /// <summary>
        /// Attribute name in the source entity
        /// </summary>
        public string SrcColumnName;

        /// <summary>
        /// Temp table column name
        /// </summary>
        public string TempColumnName;

        /// <summary>
        /// Attributes mapped with the source table attribute
        /// </summary>
        public List<AttributeMapping> RelatedAttributes;

        /// <summary>
        /// Attribute type
        /// </summary>
        public IAttributeTypeMD AttributeType;

        /// <summary>
        /// Maximum length of the column, used together with the attribute type.
        /// </summary>
        public int MaxLength;

        /// <summary>
        /// Tells whether this column is filled from the source entity.
        /// </summary>
        public bool LoadFromSource;

    }
}
