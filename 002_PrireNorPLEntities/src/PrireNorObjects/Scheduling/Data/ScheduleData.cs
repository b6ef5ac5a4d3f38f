using System;
using PrireNor.PL.PersistenceEngine.Attributes;
using PrireNor.PL.Entities.PrireNorObjects.Scheduling.Constant;

namespace PrireNor.PL.Entities.PrireNorObjects.Scheduling.Data
{
    /// <summary>
    /// Table to save the next time to run data of any element
    /// </summary>
    [Table("BAScheduleData", TableContentType.Data)]
    public abstract class ScheduleData
    {
        /// <summary>
        /// PK in ScheduleData. 
        /// </summary>
        [Column("idSchedData", CanBeNull = false)]
        [TypeColumn("Id")]
        public abstract int idSchedData { get; set; }

        /// <summary>
        /// idSchedObjectId: Represent the element ID.
        /// </summary>
        [Column("idSchedObjectId", CanBeNull = false)]
        public abstract int idSchedObjectId { get; set; }

        /// <summary>
        /// idSchedObjType: FK to BAScheduleObjectType from ScheduleData
        /// </summary>
        [ReferenceRelationUsed(true)]
        [Column("idSchedObjType", CanBeNull = false)]
        public abstract ScheduleObjectType idSchedObjType { get; set; }

        /// <summary>
        /// schedNextRunTime: Represent the next time to run the job
        /// </summary>
        [Column("schedNextRunTime")]
        public abstract Nullable<DateTime> schedNextRunTime { get; set; }

    }
}
