/*
 * Maps the WIStateLog log table, with the same shape as CaseStateLog but keyed to a work item
 * instead of a case.
 */
using System;

using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Processes.Log
{
	/// <summary>
	/// The class name differs from the table name it maps.
	/// </summary>
	[Table("WIStateLog", TableContentType.Log)]
	public abstract class WoritemStateLog
	{
        [TypeColumn("Id")]
        [Column("idWIStateLog", CanBeNull = false)]
        public abstract int idWIStateLog { get; set; }

        [Column("idWorkItem", CanBeNull = false)]
        public abstract int idWorkItem { get; set; }

        [Column("idState", CanBeNull = false)]
        public abstract int idState { get; set; }

        [Column("idUser", CanBeNull = false)]
        public abstract int idUser { get; set; }

        [Column("wislEntryDate", CanBeNull = false)]
        public abstract DateTime wislEntryDate { get; set; }

        /// <summary>
        /// Only duration may be null, hence int?.
        /// </summary>
        [Column("duration")]
        public abstract int? duration { get; set; }
	}
}
