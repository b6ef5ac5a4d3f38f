/*
 * Maps one row of the Job data table: its name, type, enabled flag, creator, success and failure
 * rules, next run time and optional case and work item links. Its schedules and steps are composed
 * parts, listed by CompositionMultipleRelationParts on "idJob", which matches the owner property
 * idJob on JobSchedule and JobStep.
 */
using System;
using System.Collections.Generic;
using PrireNor.PL.PersistenceEngine.Attributes;
using PrireNor.PL.Entities.PrireNorObjects.Organizations.Data;
using PrireNor.PL.Entities.PrireNorObjects.Scheduling.Constant;
using PrireNor.PL.Entities.PrireNorObjects.Rules;

namespace PrireNor.PL.Entities.PrireNorObjects.Scheduling.Data
{
    [Table("Job", TableContentType.Data)]
    public abstract class Job
    {
        [TypeColumn("Id")]
        [Column("idJob", CanBeNull = false)]
        public abstract int idJob { get; set; }

        [Column("jobName", CanBeNull = false)]
        public abstract string jobName { get; set; }

        [Column("jobDescription")]
        public abstract string jobDescription { get; set; }

        /// <summary>
        /// Typed reference to a JobType row rather than a raw id, like the creator and rule
        /// references below, all marked ReferenceRelationUsed(true).
        /// </summary>
        [Column("jobType", CanBeNull = false)]
        [ReferenceRelationUsed(true)]
        public abstract JobType jobType { get; set; }

        [Column("jobCreationDate", CanBeNull = false)]
        public abstract DateTime jobCreationDate { get; set; }

        [Column("jobEnabled", CanBeNull = false)]
        public abstract bool jobEnabled { get; set; }

        [Column("idCreatorUser")]
        [ReferenceRelationUsed(true)]
        public abstract User idCreatorUser { get; set; }

        /// <summary>
        /// Success and failure rules are separate references with no CanBeNull = false, unlike the
        /// required name and type columns.
        /// </summary>
        [Column("idSuccessRule")]
        [ReferenceRelationUsed(true)]
        public abstract Rule idSuccessRule { get; set; }

        [Column("idFailureRule")]
        [ReferenceRelationUsed(true)]
        public abstract Rule idFailureRule { get; set; }

        /// <summary>
        /// collection to agregate schedule of a job
        /// </summary>
        [CompositionMultipleRelationParts(true, "idJob")]
        public abstract List<JobSchedule> JobScheduleList { get; set; }

        /// <summary>
        /// collection to agregate steps of a job
        /// </summary>
        [CompositionMultipleRelationParts(true, "idJob")]
        public abstract List<JobStep> JobStepList { get; set; }

        /// <summary>
        /// next time to execute this job
        /// </summary>
        [Column("jobNextRunTime")]
        public abstract Nullable<DateTime> jobNextRunTime { get; set; }

        /// <summary>
        /// Stored as plain nullable integers rather than typed entity references like jobType.
        /// </summary>
        [Column("idCase")]
        public abstract Nullable<int> idCase { get; set; }

        [Column("idWorkItem")]
        public abstract Nullable<int> idWorkItem { get; set; }

        /// <summary>
        /// Nullable, so a filter on it must handle three states: true, false and null.
        /// </summary>
        [Column("DELETED")]
        public abstract Nullable<bool> DELETED { get; set; }
    }
}
