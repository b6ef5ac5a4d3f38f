/*
 * Maps one row of the BAScheduleLog table, recording the date, success flag and optional message
 * of one execution for a scheduled object. The object is identified by an id and a
 * ScheduleObjectType. The class and every property are abstract, so instances come from a concrete
 * subclass, not from new on this type.
 */
using PrireNor.PL.Entities.PrireNorObjects.Scheduling.Constant;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Scheduling.Log
{
    [Table("BAScheduleLog", TableContentType.Constant)]
    public abstract class ScheduleLog
    {
        [Column("idSchedLog", CanBeNull = false)]
        [TypeColumn("Id")]
        public abstract int idSchedLog { get; set; }

        /// <summary>
        /// This column has the same name as Schedule.ObjectId, but here it is typed as a plain int
        /// instead of the wrapper type.
        /// </summary>
        [Column("idSchedObjectId", CanBeNull = false)]
        public abstract int idSchedObjectId { get; set; }

        [Column("idSchedObjType", CanBeNull = false)]
        [ReferenceRelationUsed(true)]
        public abstract ScheduleObjectType idSchedObjType { get; set; }

        [Column("schedExecutionDate", CanBeNull = false)]
        public abstract System.DateTime schedExecutionDate { get; set; }

        [Column("schedExecutionResult", CanBeNull = false)]
        public abstract bool schedExecutionResult { get; set; }

        [Column("schedExecutionMessage")]
        public abstract string schedExecutionMessage { get; set; }
    }
}
