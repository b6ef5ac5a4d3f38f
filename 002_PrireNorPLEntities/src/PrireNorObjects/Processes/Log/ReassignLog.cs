/*
 * Maps the ReassignLog log table. Its columns pair an idOldUser with an idNewUser for one
 * workflow, case, task and work item, plus idAdmonUser and rlOldAssignDate.
 */
using System;

using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Processes.Log
{
	[Table("ReassignLog", TableContentType.Log)]
	public abstract class ReassignLog
	{
        /// <summary>
        /// Column precedes TypeColumn here, unlike the other log classes; together they mark
        /// idReassignLog as the Id.
        /// </summary>
        [Column("idReassignLog", CanBeNull = false)]
        [TypeColumn("Id")]
        public abstract int idReassignLog { get; set; }

        [Column("idWorkflow", CanBeNull = false)]
        public abstract int idWorkflow { get; set; }

        [Column("idCase", CanBeNull = false)]
        public abstract int idCase { get; set; }

        [Column("idTask", CanBeNull = false)]
        public abstract int idTask { get; set; }

        [Column("idWorkItem", CanBeNull = false)]
        public abstract int idWorkItem { get; set; }

        [Column("idOldUser", CanBeNull = false)]
        public abstract int idOldUser { get; set; }

        [Column("idNewUser", CanBeNull = false)]
        public abstract int idNewUser { get; set; }

        [Column("idAdmonUser", CanBeNull = false)]
        public abstract int idAdmonUser { get; set; }

        /// <summary>
        /// Every column of this table is declared CanBeNull = false, so no property is nullable.
        /// </summary>
        [Column("rlOldAssignDate", CanBeNull = false)]
        public abstract DateTime rlOldAssignDate { get; set; }
	}
}
