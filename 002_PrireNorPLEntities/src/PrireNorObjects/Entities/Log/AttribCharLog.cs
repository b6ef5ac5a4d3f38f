using System;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Entities.Log
{
    /// <summary>
    /// Represents a PrireNor object that stores additional modification log for attribute type char
    /// </summary>
    [Table("AttribCharLog", TableContentType.Log)]
    public abstract class AttribCharLog
    {
        /// <summary>
        /// Gets or sets the attribute char log identifier.
        /// </summary>
        /// <value>The attribute identifier.</value>
        [Column("idAttribCharLog", CanBeNull = false)]
        [TypeColumn("Id")]
        public abstract int idAttribCharLog { get; set; }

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
        /// Gets or sets the new value of the attributes of type char.
        /// </summary>
        /// <value>The log value.</value>
        [Column("aclNewValue")]
        public abstract String aclNewValue { get; set; }
    }
}
