/*
 * Maps the TransitionLog log table, which records per case a transition, the user and the entry
 * time.
 */
using System;

using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Processes.Log
{
	[Table("TransitionLog", TableContentType.Log)]
	public abstract class TransitionLog
	{
        /// <summary>
        /// Tagged as the Id type column.
        /// </summary>
        [TypeColumn("Id")]
        [Column("idTransitionLog", CanBeNull = false)]
        public abstract int idTransitionLog { get; set; }

        [Column("idCase", CanBeNull = false)]
        public abstract int idCase { get; set; }

        [Column("idTransition", CanBeNull = false)]
        public abstract int idTransition { get; set; }

        [Column("idUser", CanBeNull = false)]
        public abstract int idUser { get; set; }

        [Column("tlEntryDate", CanBeNull = false)]
        public abstract DateTime tlEntryDate { get; set; }

        /// <summary>
        /// The two work item ids and idTransitionType are the only nullable columns, typed int? to
        /// hold missing values.
        /// </summary>
        [Column("idWorkItemFrom")]
        public abstract int? idWorkItemFrom { get; set; }

        [Column("idWorkItemTo")]
        public abstract int? idWorkItemTo { get; set; }

        [Column("idTransitionType")]
        public abstract int? idTransitionType { get; set; }
	}
}
