/*
 * Maps replication metadata for the persistence engine: ReplicationConfiguration rows in
 * BARepConfiguration and ReplicationSchedule rows in BARepSchedule. Each abstract property is
 * bound to a column by attribute, with TypeColumn marking the Id, Name and Guid roles. A
 * configuration owns its schedules as a composition. ReplicationScheduleList on the configuration
 * and the owner-marked idReplication on each schedule both name the idReplication column.
 */
using System;
using System.Collections.Generic;
using PrireNor.PL.Entities.PrireNorObjects.Integration.Systems;
using PrireNor.PL.Entities.PrireNorObjects.Rules;
using PrireNor.PL.PersistenceEngine;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Integration.Replication
{
    /// <summary>
    /// Represents a Replication Configuration.
    /// </summary>
    [Table("BARepConfiguration", TableContentType.Metadata)]
    public abstract class ReplicationConfiguration
    {
        #region Persistent Properties

        [Column("idReplication", CanBeNull = false)]
        [TypeColumn("Id")]
        public abstract int idReplication
        {
            get;
            set;
        }

        [TypeColumn("Name")]
        [Column("repName", CanBeNull = false)]
        public abstract string repName
        {
            get;
            set;
        }

        [Column("repDisplayName", CanBeNull = false)]
        public abstract string repDisplayName
        {
            get;
            set;
        }

        [Column("repDescription")]
        public abstract string repDescription
        {
            get;
            set;
        }

        [Column("repEnable", CanBeNull = false)]
        public abstract bool repEnable
        {
            get;
            set;
        }

        /// <summary>
        /// Reference columns are typed as the related objects rather than raw ids, and the source
        /// system and source class are required.
        /// </summary>
        [Column("idSrcSystem", CanBeNull = false)]
        [ReferenceRelationUsed(true)]
        public abstract PrireNorSystem idSrcSystem
        {
            get;
            set;
        }

        [Column("idSrcClass", CanBeNull = false)]
        [ReferenceRelationUsed(true)]
        public abstract AssemblyClass idSrcClass
        {
            get;
            set;
        }

        [Column("guidReplication", CanBeNull = false)]
        [TypeColumn("Guid")]
        public abstract Guid guidReplication
        {
            get;
            set;
        }

        [Column("dplyReplication", CanBeNull = false)]
        public abstract int dplyReplication
        {
            get;
            set;
        }

        /// <summary>
        /// Unlike the other references, the source provider has no CanBeNull = false, so it may be
        /// left empty.
        /// </summary>
        [Column("idSrcProvider")]
        [ReferenceRelationUsed(true)]
        public abstract Provider idSrcProvider
        {
            get;
            set;
        }

        /// <summary>
        /// Parts are matched through the idReplication column of BARepSchedule; this pairs with the
        /// owner attribute on ReplicationSchedule.idReplication.
        /// </summary>
        [CompositionMultipleRelationParts(true, "idReplication")]
        public abstract List<ReplicationSchedule> ReplicationScheduleList
        {
            get;
            set;
        }

        #endregion Persistent Properties

    }


    /// <summary>
    /// Represents a Replication Schedule.
    /// </summary>
    [Table("BARepSchedule", TableContentType.Metadata)]
    public abstract class ReplicationSchedule
    {
        #region Persistent Properties

        [TypeColumn("Id")]
        [Column("idRepSchedule", CanBeNull = false)]
        public abstract int idRepSchedule { get; set; }

        /// <summary>
        /// The required back-reference to the owning configuration; it names the same column as the
        /// part relation on ReplicationConfiguration.
        /// </summary>
        [CompositionMultipleRelationOwner(true)]
        [Column("idReplication", CanBeNull = false)]
        public abstract ReplicationConfiguration idReplication { get; set; }

        /// <summary>
        /// All timing columns from here through repEndTime are nullable ints, so a schedule may
        /// leave any of them unset. Start date and start time are stored as ints rather than as
        /// DateTime.
        /// </summary>
        [Column("repType")]
        public abstract int? repType { get; set; }

        [Column("repInterval")]
        public abstract int? repInterval { get; set; }

        [Column("repSubDayType")]
        public abstract int? repSubDayType { get; set; }

        [Column("repSubDayInterval")]
        public abstract int? repSubDayInterval { get; set; }

        [Column("repRelativeInterval")]
        public abstract int? repRelativeInterval { get; set; }

        [Column("repRecurrenceFactor")]
        public abstract int? repRecurrenceFactor { get; set; }

        [Column("repStartDate")]
        public abstract int? repStartDate { get; set; }

        [Column("repStartTime")]
        public abstract int? repStartTime { get; set; }

        [Column("repEndTime")]
        public abstract int? repEndTime { get; set; }

        /// <summary>
        /// The Guid and deployment columns are required, as they are on ReplicationConfiguration.
        /// </summary>
        [TypeColumn("Guid")]
        [Column("guidRepSchedule", CanBeNull = false)]
        public abstract Guid guidRepSchedule { get; set; }

        [Column("dplyRepSchedule", CanBeNull = false)]
        public abstract int dplyRepSchedule { get; set; }

        #endregion Persistent Properties

    }
}
