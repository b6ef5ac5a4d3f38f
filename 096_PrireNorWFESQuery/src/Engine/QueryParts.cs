using System.Collections.Generic;

namespace PrireNor.WFES.Query.Engine
{
    /// <summary>
    ///     Contains the needed information to build part of a query that involves a primary key in the select
    /// </summary>
    internal class PrimaryKeyMetadata
    {
        /// <summary>
        /// These are the entity's business key columns, as returned by the destination resolver.
        /// </summary>
        public List<ColumnMetadata> PKColumns;
    }

    /// <summary>
    ///     Contains the needed information to build part of a query that involves a relation in the select
    /// </summary>
    internal class RelationMetadata
    {
        /// <summary>
        ///     Information about the FK entity
        /// </summary>
        public EntityMetadata FKEntity;

        /// <summary>
        ///     Information about the PK entity
        /// </summary>
        public EntityMetadata PKEntity;

        /// <summary>
        ///     The FK Business Key
        /// </summary>
        public string[] FKBusinessKey;

        /// <summary>
        ///     The PK Business Key
        /// </summary>
        public string[] PKBusinessKey;

        /// <summary>
        ///     The fact source
        /// </summary>
        public string FactSource;
    }

    /// <summary>
    ///     Contains the needed information to build the part of the query that involves an entity
    /// </summary>
    internal class EntityMetadata
    {
        /// <summary>
        ///     Table name
        /// </summary>
        public string TableName;

        /// <summary>
        ///     entity name
        /// </summary>
        public string EntityName;

        /// <summary>
        ///     the displayselect attribute
        /// </summary>
        public string DisplayAttribute;

        /// <summary>
        ///     Filter to select the user instances
        /// </summary>
        public string Filter;

        /// <summary>
        ///     Filter to disable instances
        /// </summary>
        public string DisabledFilter;

        /// <summary>
        ///     Entity Id
        /// </summary>
        public int IdEntity;

        /// <summary>
        ///     Entity Type
        /// </summary>
        public Prirenor.Interfaces.Entities.EntityType Type;

        /// <summary>
        ///     Guid column
        /// </summary>
        public string GuidColumn;

        /// <summary>
        ///     PK column
        /// </summary>
        public string IdColumn;

        /// <summary>
        ///     Select Query from Entity key
        /// </summary>
        public string SelectQueryFromEK;

        /// <summary>
        /// This is copied from CEntity.IsVirtual.
        /// </summary>
        public bool isVirtual = false;

        /// <summary>
        /// This is copied from CEntity.Replicated.
        /// </summary>
        public bool isReplicated = false;
    }

    /// <summary>
    ///     Contains the information needed to use an attribute
    /// </summary>
    internal class AttributeMetadata
    {
        /// <summary>
        ///     Attribute name
        /// </summary>
        public string AttributeName;

        /// <summary>
        ///     Attribute Id
        /// </summary>
        public int IdAttribute;

        /// <summary>
        ///     Related table and column
        /// </summary>
        public string RelatedColumn;

        /// <summary>
        ///     Type of the Attribute
        /// </summary>
        public PrireNor.Defs.EntityManager.MD.IAttributeTypeMD AttributeType;

        /// <summary>
        ///     Size of the Attribute
        /// </summary>
        public int MaxSize;
    }
}
