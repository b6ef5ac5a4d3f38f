using System;
using System.Collections.Generic;

#pragma warning disable 1591

namespace PrireNor.Web.Interfaces.Entities.Model.Excel
{
    /// <summary>
    /// Represents a Entity to be export or import.
    /// </summary>
    public class EntityData
    {
        /// <summary>
        /// Gets or sets the GUID entity.
        /// </summary>
        /// <value>
        /// The GUID entity.
        /// </value>
        public Guid GuidEntity { get; set; }

        /// <summary>
        /// Gets or sets the name of the entity.
        /// </summary>
        /// <value>
        /// The name of the entity.
        /// </value>
        public string NameEntity { get; set; }

        /// <summary>
        /// Gets or sets the environment.
        /// </summary>
        /// <value>
        /// The environment.
        /// </value>
        public string Environment { get; set; }

        /// <summary>
        /// Gets or sets the names of the biz keys attibutes.
        /// </summary>
        /// <value>
        /// The names of the biz keys attibutes.
        /// </value>
        public List<string> BizKeysAttibuteNames { get; set; }

        /// <summary>
        /// Gets or sets the type of the entity.
        /// </summary>
        /// <value>
        /// The type.
        /// </value>
        public Prirenor.Interfaces.Entities.EntityType Type { get; set; }

        /// <summary>
        /// Gets or sets the list of Rows with data.
        /// </summary>
        /// <value>
        /// The entities data rows.
        /// </value>
        public List<EntityDataRow> EntitiesDataRows { get; set; }

        /// <summary>
        /// Gets or sets the entity columns with metadata.
        /// </summary>
        /// <value>
        /// The entities metadata.
        /// </value>
        public List<EntityMetadataColumn> EntitiesMetadata { get; set; }

        /// <summary>
        /// Gets or sets the references.
        /// </summary>
        /// <value>
        /// The entities reference.
        /// </value>
        public List<EntityReference> EntitiesReference { get; set; }
    }

    /// <summary>
    /// Entity Data row.
    /// </summary>
    public class EntityDataRow
    {
        /// <summary>
        /// Gets or sets the hash row.
        /// </summary>
        /// <value>
        /// The hash row.
        /// </value>
        public string HashRow { get; set; }

        /// <summary>
        /// Gets or sets the name of the row.
        /// </summary>
        /// <value>
        /// The name of the row.
        /// </value>
        public string RowName { get; set; }

        /// <summary>
        /// Gets or sets the GUID row.
        /// </summary>
        /// <value>
        /// The GUID row.
        /// </value>
        /// <remarks>
        /// Except in the case when the Bizkey is composite, and we need to split this value.
        /// </remarks>
        public string BizKeyValue { get; set; }

        /// <summary>
        /// Gets or sets the status.
        /// </summary>
        public EntityDataStatus Status { get; set; }

        /// <summary>
        /// Gets or sets the values.
        /// </summary>
        public Dictionary<Guid, object> Values { get; set; }
    }

    /// <summary>
    /// Metadata of one Entity Column.
    /// </summary>
    public class EntityMetadataColumn
    {
        /// <summary>
        /// Guid of the attribute.
        /// </summary>
        public Guid GuidAttribute { get; set; }

        /// <summary>
        /// Gets or sets the GUID related entity.
        /// </summary>
        /// <value>
        /// The GUID related entity.
        /// </value>
        public Guid GuidRelatedEntity { get; set; }

        /// <summary>
        /// Indicates if isMaster.
        /// </summary>
        public bool MasterEntity { get; set; }

        /// <summary>
        /// The name of Attribute.
        /// </summary>
        public string NameAttribute { get; set; }

        /// <summary>
        /// The dispay column.
        /// </summary>
        public string DisplayName { get; set; }

        /// <summary>
        /// Gets or sets the attribute's type name.
        /// </summary>
        public string Type { get; set; }

        /// <summary>
        /// Gets or sets the name of the column.
        /// </summary>
        public string ColumnName { get; set; }

        /// <summary>
        /// Gets or sets the date format of the column's values (empty when not a date).
        /// </summary>
        public string Format { get; set; }
    }

    /// <summary>
    /// Referces atributes in an entity
    /// </summary>
    public class EntityReference
    {
        /// <summary>
        /// Gets or sets the id related entity.
        /// </summary>
        public Guid GuidRelatedEntity { get; set; }

        /// <summary>
        /// Gets or sets the entity references.
        /// </summary>
        public Dictionary<string, string> EntitiesReferences { get; set; }
    }
}
