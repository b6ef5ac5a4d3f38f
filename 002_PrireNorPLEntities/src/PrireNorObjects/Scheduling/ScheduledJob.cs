/*
 * Maps a row of WfeScheduledJobs: a named job with a display name and, for each of the seven
 * weekdays, a reference to a ScheduledRange row. The weekly timetable is reached from the job to a
 * day's range, and then to the ScheduledTimeRange list that the range owns.
 */
using System;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Scheduling
{
    [Table("WfeScheduledJobs", TableContentType.Data)]
    public abstract class ScheduledJob
    {
        [Column("idWfeScheduledJobs", CanBeNull = false)]
        [TypeColumn("Id")]
        public abstract int idWfeScheduledJobs { get; set; }

        [Column("Name")]
        [TypeColumn("Name")]
        public abstract string Name { get; set; }

        [Column("DisplayName")]
        public abstract string DisplayName { get; set; }

        /// <summary>
        /// None of the seven day columns sets CanBeNull = false. The id, guid and deployment
        /// columns do set it, so only those columns are declared non-null.
        /// </summary>
        [Column("sunday")]
        [ReferenceRelationUsed(true)]
        public abstract ScheduledRange sunday { get; set; }

        [Column("monday")]
        [ReferenceRelationUsed(true)]
        public abstract ScheduledRange monday { get; set; }

        [Column("tuesday")]
        [ReferenceRelationUsed(true)]
        public abstract ScheduledRange tuesday { get; set; }

        [Column("wednesday")]
        [ReferenceRelationUsed(true)]
        public abstract ScheduledRange wednesday { get; set; }

        [Column("thursday")]
        [ReferenceRelationUsed(true)]
        public abstract ScheduledRange thursday { get; set; }

        [Column("friday")]
        [ReferenceRelationUsed(true)]
        public abstract ScheduledRange friday { get; set; }

        [Column("saturday")]
        [ReferenceRelationUsed(true)]
        public abstract ScheduledRange saturday { get; set; }

        [Column("guidWfeScheduledJobs", CanBeNull = false)]
        [TypeColumn("Guid")]
        public abstract Guid guidWfeScheduledJobs { get; set; }

        [Column("dplyWfeScheduledJobs", CanBeNull = false)]
        public abstract int dplyWfeScheduledJobs { get; set; }
    }
}
