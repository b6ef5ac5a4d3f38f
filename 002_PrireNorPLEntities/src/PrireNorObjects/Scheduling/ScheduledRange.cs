/*
 * Maps a named WfeScheduledRange row. ScheduledJob references it once per weekday, and it owns a
 * list of ScheduledTimeRange parts.
 */
using System;
using System.Collections.Generic;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Scheduling
{
    [Table("WfeScheduledRange", TableContentType.Data)]
    public abstract class ScheduledRange
    {
        [Column("idWfeScheduledRange", CanBeNull = false)]
        [TypeColumn("Id")]
        public abstract int idWfeScheduledRange { get; set; }

        [Column("Name")]
        [TypeColumn("Name")]
        public abstract string Name { get; set; }

        [Column("guidWfeScheduledRange", CanBeNull = false)]
        [TypeColumn("Guid")]
        public abstract Guid guidWfeScheduledRange { get; set; }

        [Column("dplyWfeScheduledRange", CanBeNull = false)]
        public abstract int dplyWfeScheduledRange { get; set; }

        /// <summary>
        /// The key name idWfeScheduledRange matches the ScheduledTimeRange column marked
        /// CompositionMultipleRelationOwner, which links each part back to this owning range.
        /// </summary>
        [CompositionMultipleRelationParts(true, "idWfeScheduledRange")]
        public abstract List<ScheduledTimeRange> ScheduledTimeRangeList { get; set; }
    }
}
