/*
 * Maps one WfeScheduledTimeRange row, a start and end pair that belongs to a single ScheduledRange
 * through its non-null idWfeScheduledRange column.
 */
using System;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Scheduling
{
    [Table("WfeScheduledTimeRange", TableContentType.Data)]
    public abstract class ScheduledTimeRange
    {
        [Column("idWfeScheduledTimeRange", CanBeNull = false)]
        [TypeColumn("Id")]
        public abstract int idWfeScheduledTimeRange { get; set; }

        /// <summary>
        /// This property is typed as the owning ScheduledRange instead of an int key, and it forms
        /// the other end of the parts list declared on ScheduledRange.
        /// </summary>
        [Column("idWfeScheduledRange", CanBeNull = false)]
        [CompositionMultipleRelationOwner(true)]
        public abstract ScheduledRange idWfeScheduledRange { get; set; }

        /// <summary>
        /// Start and end are plain strings, and nothing here parses them or checks that the start
        /// comes before the end.
        /// </summary>
        [Column("StartTime")]
        public abstract string StartTime { get; set; }

        [Column("EndTime")]
        public abstract string EndTime { get; set; }

        [Column("guidWfeScheduledTimeRange", CanBeNull = false)]
        [TypeColumn("Guid")]
        public abstract Guid guidWfeScheduledTimeRange { get; set; }

        [Column("dplyWfeScheduledTimeRange", CanBeNull = false)]
        public abstract int dplyWfeScheduledTimeRange { get; set; }
    }
}
