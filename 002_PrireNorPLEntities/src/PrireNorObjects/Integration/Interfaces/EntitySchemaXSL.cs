using System;
using PrireNor.PL.PersistenceEngine.Attributes;
using PrireNor.Commons.Collections;

namespace PrireNor.PL.Entities.PrireNorObjects.Integration.Interfaces
{
    /// <summary>
    /// Final class that represents entity schema xsl
    /// </summary>
    [Table("EntitySchemaXsl", TableContentType.Data)]
    public abstract class EntitySchemaXSL
    {
        /// <summary>
        /// EntitySchemaXsl id
        /// </summary>
        [Column("idEntitySchemaXsl", CanBeNull = false)]
        [TypeColumn("Id")]
        public abstract int Id { get; set; }

        /// <summary>
        /// Get or sets the EntitySchema (One EntitySchemaXsl has only one EntitySchema)
        /// </summary>
        [CompositionMultipleRelationOwner(true)]
        [Column("idEntitySchema", CanBeNull = false)]
        public abstract EntitySchema EntitySchema { get; set; }

        /// <summary>
        /// EntitySchemaXsl Name
        /// </summary>
        [Column("xslName", CanBeNull = false)]
        [TypeColumn("Name")]
        public abstract string Name { get; set; }

        /// <summary>
        /// EntitySchemaXsl description
        /// </summary>
        [Column("xslDescription")]
        public abstract string Description { get; set; }

        /// <summary>
        /// EntitySchemaXsl file
        /// </summary>
        [Column("xslFile", CanBeNull = false)]
        public abstract byte[] File { get; set; }

        /// <summary>
        /// EntitySchemaXsl direction
        /// </summary>
        [Column("xslDirection", CanBeNull = false)]
        public abstract int Direction { get; set; }

        /// <summary>
        /// EntitySchemaXsl guid
        /// </summary>
        [Column("guidEntitySchemaXsl", CanBeNull = false)]
        [TypeColumn("Guid")]
        public abstract Guid Guid { get; set; }

        /// <summary>
        /// EntitySchemaXsl deployment state
        /// </summary>
        [Column("dplyEntitySchemaXsl", CanBeNull = false)]
        public abstract int dplyEntitySchemaXsl { get; set; }
    }
}
