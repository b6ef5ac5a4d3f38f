/*
 * Maps rows of the WorkingTimeUserData table onto an abstract type whose properties each name
 * their stored column. Each row belongs to a User, through the composition-owner marker on idUser.
 * A row describes one weekDay: a working flag, an optional date span and up to five optional time
 * intervals. The shape matches WorkingTimeData, except that the owner is a user and there are no
 * Guid or deployment columns.
 */
using PrireNor.PL.PersistenceEngine.Attributes;
using System;
namespace PrireNor.PL.Entities.PrireNorObjects.Organizations.Data
{
    #region WorkingTimeUserData
	
	/// <summary>
	/// This table is registered as TableContentType.Metadata, while WorkingTimeData is registered
	/// as Data.
	/// </summary>
	[Table("WorkingTimeUserData", TableContentType.Metadata)]
	public abstract class WorkingTimeUserData
	{
        /// <summary>
        /// The Id column is named idWorkingTimeData, the same column name that WorkingTimeData uses
        /// for its own Id.
        /// </summary>
        [Column("idWorkingTimeData", CanBeNull = false)]
        [TypeColumn("Id")]
        public abstract Int32 idWorkingTimeData
        {
            set;
            get;
        }
        
        /// <summary>
        /// The User
        /// </summary>
        [Column("idUser", CanBeNull = false)]
        [CompositionMultipleRelationOwner(true)]
        public abstract Organizations.Data.User idUser
        {
            set;
            get;
        }
        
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
        /// Each fromTimeN/toTimeN pair is nullable with no CanBeNull flag, so unused interval slots
        /// are stored empty; nothing here checks that a from value precedes its to value.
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
    }
    #endregion
}
