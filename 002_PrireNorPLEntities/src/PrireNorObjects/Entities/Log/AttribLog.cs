using System;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Entities.Log
{
    /// <summary>
    /// Represents a PrireNor object that stores additional modification log for the attributes
    /// </summary>
    [Table("AttribLog", TableContentType.Log)]
    public abstract class AttribLog
    {
        /// <summary>
        /// Gets or sets the attribute log identifier.
        /// </summary>
        /// <value>The attribute identifier.</value>
        [Column("idAttribLog", CanBeNull = false)]
        [TypeColumn("Id")]
        public abstract int idAttribLog { get; set; }

        /// <summary>
        /// Gets or sets the entity log.
        /// </summary>
        /// <value>The entity log.</value>
        [ReferenceRelationUsed(true)]
        [Column("idEntityLog", CanBeNull = false)]
        public abstract EntityLog idEntityLog { get; set; }
        
        /// <summary>
        /// Gets or sets the attribute id related.
        /// </summary>
        /// <value>The attribute identifier.</value>
        [Column("idAttrib", CanBeNull = false)]
        public abstract int idAttrib { get; set; }
        
        /// <summary>
        /// Gets or sets the new value of the attributes.
        /// </summary>
        /// <value>The log value.</value>
        [Column("alNewValue")]
        public abstract String alNewValue { get; set; }
    }
}
