/*
 * Maps one row of the BASchedule table. Each row records which object is scheduled (ObjectId
 * together with ObjectType), whether the schedule is enabled, and a group of optional recurrence
 * settings. Like the other entities in these files, it carries Id, Guid and deployment-state
 * columns that are declared non-null.
 */
using System;
using PrireNor.PL.Entities.PrireNorObjects.Scheduling.Constant;
using PrireNor.PL.Entities.PrireNorObjects.Scheduling.Lobs.ScheduleDep.VOs;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Scheduling
{
    [Table("BASchedule", TableContentType.Data)]
    public abstract class Schedule
    {
        [Column("idSchedule", CanBeNull = false)]
        [TypeColumn("Id")]
        public abstract int Id { get; set; }

        [Column("idSchedObjectId", CanBeNull = false)]
        public abstract ScheduleDepObjIdDepVOWrapper ObjectId { get; }

        [Column("idSchedObjType", CanBeNull = false)]
        [ReferenceRelationUsed(true)]
        public abstract ScheduleObjectType ObjectType { get; set; }

        [Column("schEnabled", CanBeNull = false)]
        public abstract bool Enabled { get; set; }

        [Column("schType")]
        public abstract int? Type { get; set; }

        [Column("schInterval")]
        public abstract int? Interval { get; set; }

        [Column("schSubDayType")]
        public abstract int? DayType { get; set; }

        [Column("schSubDayInterval")]
        public abstract int? DayInterval { get; set; }

        [Column("schRelativeInterval")]
        public abstract int? RelativeInterval { get; set; }

        [Column("schRecurrenceFactor")]
        public abstract int? RecurrenceFactor { get; set; }

        /// <summary>
        /// The start date and the start and end times are stored as nullable integers. This class
        /// has no conversion to DateTime, so callers must interpret the values themselves.
        /// </summary>
        [Column("schStartDate")]
        public abstract int? StartDate { get; set; }

        [Column("schStartTime")]
        public abstract int? StartTime { get; set; }

        [Column("schEndTime")]
        public abstract int? EndTime { get; set; }

        [Column("guidSchedule", CanBeNull = false)]
        [TypeColumn("Guid")]
        public abstract Guid Guid { get; set; }

        [Column("dplySchedule", CanBeNull = false)]
        public abstract int DeploymentState { get; set; }
    }
}
