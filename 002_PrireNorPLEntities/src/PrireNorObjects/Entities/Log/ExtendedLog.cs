using System;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Entities.Log
{
    /// <summary>
    /// Free-text log stored in BAExtendedLog. Apart from the id, all columns are nullable, so an
    /// entry may have no case or date.
    /// </summary>
    [Table("BAExtendedLog", TableContentType.Log)]
    public abstract class ExtendedLog
    {
        /// <summary>
        /// Gets or sets the primary key/identifier.
        /// </summary>
        [Column("idExtendedLog", CanBeNull = false)]
        [TypeColumn("Id")]
        public abstract int idExtendedLog { get; set; }

        /// <summary>
        /// Gets or sets the id case.
        /// </summary>
        [Column("idCase")]
        public abstract int? idCase { get; set; }

        /// <summary>
        /// Gets or sets the log entry date.
        /// </summary>
        [Column("elEntryDate")]
        public abstract DateTime? elEntryDate { get; set; }

        /// <summary>
        /// Gets or sets the log entry.
        /// </summary>
        [Column("elEntry")]
        public abstract String elEntry { get; set; }
    }
}
