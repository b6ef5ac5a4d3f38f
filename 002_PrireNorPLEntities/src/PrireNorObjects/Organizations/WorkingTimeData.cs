/*
 * Maps rows of the WorkingTimeData table, each owned by a WorkingTimeSchema through the
 * composition-owner marker on idWorkingTimeSchema. A row describes one weekDay: whether it is a
 * working day, an optional fromDate/toDate span, and up to five optional from/to time intervals,
 * plus a Guid and a deployment state. All properties are abstract accessors, so the class stores
 * nothing itself and cannot be instantiated directly.
 */
using PrireNor.PL.PersistenceEngine.Attributes;
using System;
namespace PrireNor.PL.Entities.PrireNorObjects.Organizations
{
    #region WorkingTimeData
	
	[Table("WorkingTimeData", TableContentType.Data)]
	public abstract class WorkingTimeData
	{
        [Column("idWorkingTimeData", CanBeNull = false)]
        [TypeColumn("Id")]
        public abstract Int32 idWorkingTimeData
        {
            set;
            get;
        }
        
        /// <summary>
        /// CompositionMultipleRelationOwner(true) marks this reference as the owning side.
        /// HolidaySet points to its HolidaySchema the same way, and HolidaySchema's HolidaySetList
        /// is matched to it by the column name idHolidaySchema.
        /// </summary>
        [Column("idWorkingTimeSchema", CanBeNull = false)]
        [CompositionMultipleRelationOwner(true)]
        public abstract WorkingTimeSchema idWorkingTimeSchema
        {
            set;
            get;
        }
        
        /// <summary>
        /// weekDay and isWorking are both non-null, so every row must state a day and a working
        /// flag even when all time slots are empty.
        /// </summary>
        [Column("weekDay", CanBeNull = false)]
        public abstract Int32 weekDay
        {
            set;
            get;
        }
        
        [Column("isWorking", CanBeNull = false)]
        public abstract Boolean isWorking
        {
            set;
            get;
        }
        
        [Column("fromDate")]
        public abstract DateTime? fromDate
        {
            set;
            get;
        }
        
        [Column("toDate")]
        public abstract DateTime? toDate
        {
            set;
            get;
        }
        
        /// <summary>
        /// The time slots are stored as nullable DateTime values rather than TimeSpan, and this
        /// class does not check that each from value precedes its to value.
        /// </summary>
        [Column("fromTime1")]
        public abstract DateTime? fromTime1
        {
            set;
            get;
        }
        
        [Column("toTime1")]
        public abstract DateTime? toTime1
        {
            set;
            get;
        }
        
        [Column("fromTime2")]
        public abstract DateTime? fromTime2
        {
            set;
            get;
        }
        
        [Column("toTime2")]
        public abstract DateTime? toTime2
        {
            set;
            get;
        }

        [Column("fromTime3")]
        public abstract DateTime? fromTime3
        {
            set;
            get;
        }
        
        [Column("toTime3")]
        public abstract DateTime? toTime3
        {
            set;
            get;
        }
        
        [Column("fromTime4")]
        public abstract DateTime? fromTime4
        {
            set;
            get;
        }
        
        [Column("toTime4")]
        public abstract DateTime? toTime4
        {
            set;
            get;
        }
        
        [Column("fromTime5")]
        public abstract DateTime? fromTime5
        {
            set;
            get;
        }
        
        [Column("toTime5")]
        public abstract DateTime? toTime5
        {
            set;
            get;
        }

        /// <summary>
        /// Working time data identifier (String version)
        /// </summary>
        [Column("guidWorkingTimeData", CanBeNull = false)]
        [TypeColumn("Guid")]
        public abstract Guid guidWorkingTimeData
        {
            set;
            get;
        }

        /// <summary>
        /// Deployment State
        /// </summary>
        [Column("dplyWorkingTimeData", CanBeNull = false)]
        public abstract Int32 dplyWorkingTimeData
        {
            set;
            get;
        }
    }
    #endregion
}
