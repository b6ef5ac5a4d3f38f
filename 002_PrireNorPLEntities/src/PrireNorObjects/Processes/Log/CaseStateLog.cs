/*
 * Maps rows of the CaseStateLog table, tagged as log content, onto abstract properties, one per
 * column.
 */
using System;

using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Processes.Log
{
	[Table("CaseStateLog", TableContentType.Log)]
	public abstract class CaseStateLog
	{
        /// <summary>
        /// Tagged as the Id type column.
        /// </summary>
        [TypeColumn("Id")]
        [Column("idCaseStateLog", CanBeNull = false)]
        public abstract int idCaseStateLog { get; set; }        

        [Column("idCase", CanBeNull = false)]
        public abstract int idCase { get; set; }

        [Column("idState", CanBeNull = false)]
        public abstract int idState { get; set; }

        [Column("idUser", CanBeNull = false)]
        public abstract int idUser { get; set; }

        [Column("cslEntryDate", CanBeNull = false)]
        public abstract DateTime cslEntryDate { get; set; }

        /// <summary>
        /// duration is the only column without CanBeNull = false, which matches its nullable int
        /// type.
        /// </summary>
        [Column("duration")]
        public abstract int? duration { get; set; }
	}
}
