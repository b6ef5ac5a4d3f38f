using System;
using PrireNor.PL.PersistenceEngine.Attributes;
using PrireNor.PL.Entities.PrireNorObjects.Scheduling.Constant;
using PrireNor.PL.Entities.PrireNorObjects.Organizations.Constant;

namespace PrireNor.PL.Entities.PrireNorObjects.Scheduling
{
    /// <summary>
    /// CustomJobSchedule:
    /// </summary>
    [Table("CustomJobSchedule", TableContentType.Metadata)]
    public abstract class CustomJobSchedule
    {
        //Persistent properties
        /// <summary>
        /// idJobSchedule: PK in CustomJobSchedule. 
        /// </summary>
        [Column("idJobSchedule", CanBeNull = false)]
        [TypeColumn("Id")]
        public abstract int idJobSchedule { get; set;}

        /// <summary>
        /// idJob: FK to CustomJob from CustomJobSchedule
        /// </summary>
        [CompositionMultipleRelationOwner(true)]
        [Column("idJob", CanBeNull = false)]
        public abstract CustomJob idJob { get; set;}

        /// <summary>
        /// schName: Represent the name for schedule 
        /// </summary>
        [Column("schName", CanBeNull = false)]
        [TypeColumn("Name")]
        public abstract string schName { get; set;}

        /// <summary>
        /// schRecurring: Represent if the schedule is recurring or not
        /// </summary>
        [Column("schRecurring", CanBeNull = false)]
        public abstract bool schRecurring { get; set;}

        /// <summary>
        /// schOccurs: Represent the number of times to occur
        /// </summary>
        [Column("schOccurs")]
        public abstract Nullable<int> schOccurs { get; set;}

        /// <summary>
        /// schStartDate: Represent the date to start
        /// </summary>
        [Column("schStartDate", CanBeNull = false)]
        public abstract DateTime schStartDate { get; set;}

        /// <summary>
        /// schEndDate: Represent the date for finish
        /// </summary>
        [Column("schEndDate")]
        public abstract Nullable<DateTime> schEndDate { get; set;}

        /// <summary>
        /// idSchType: FK to ScheduleType from CustomJobSchedule
        /// </summary>
        [ReferenceRelationUsed(true)]
        [Column("idSchType")]
        public abstract ScheduleType idSchType { get; set; }

        /// <summary>
        /// schTypeValue: Property used to read the value of the selected type (Minutes, Hours or Days)
        /// </summary>
        [Column("schTypeValue")]
        public abstract Nullable<int> schTypeValue { get; set;}

        /// <summary>
        /// schWeeklyMask: Represent the days of the week selected when the job is recurring weekly 
        /// </summary>
        [Column("schWeeklyMask")]
        public abstract string schWeeklyMask { get; set;}

        /// <summary>
        /// schMonthlyFrequency: Represent the frequency "Day" when the schedule is configured to be recurring every x months
        /// </summary>
        [Column("schMonthlyFrequency")]
        public abstract Nullable<int> schMonthlyFrequency { get; set;}

        /// <summary>
        /// idMonthlyWeekday:  FK to WeekDay from CustomJobSchedule
        /// </summary>
        [Column("idMonthlyWeekday")]
        [ReferenceRelationUsed(true)]
        public abstract WeekDay idMonthlyWeekday { get; set; }

        /// <summary>
        /// idJobSchFrequency:  FK to JobScheduleFrequency from CustomJobSchedule
        /// </summary>
        [Column("idJobSchFrequency")]
        [ReferenceRelationUsed(true)]
        public abstract JobScheduleFrequency idJobSchFrequency { get; set; }

        /// <summary>
        /// schFrequencyTime: Represent the time in seconds (every 1,2,3...seconds in the schedule) 
        /// </summary>
        [Column("schFrequencyTime")]
        public abstract Nullable<int> schFrequencyTime { get; set;}

        /// <summary>
        /// guidJobSchedule: PK job unique identifier
        /// </summary>
        [Column("guidJobSchedule", CanBeNull = false)]
        [TypeColumn("Guid")]
        public abstract Guid guidJobSchedule { get; set; }

        /// <summary>
        /// deployment date
        /// </summary>
        [Column("dplyJobSchedule", CanBeNull = false)]
        public abstract int dplyJobSchedule { get; set; }

    }
}
