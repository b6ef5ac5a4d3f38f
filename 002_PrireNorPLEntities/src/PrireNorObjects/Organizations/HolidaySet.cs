using System;
using PrireNor.PL.PersistenceEngine.Attributes;
namespace PrireNor.PL.Entities.PrireNorObjects.Organizations
{
    #region HolidaySet
    
    /// <summary>
    /// Description: The defined holiday records
    /// </summary>
    [Table("HolidaySet", TableContentType.Data)]
    public abstract class HolidaySet
    {
        /// <summary>
        /// Holiday identifier
        /// </summary>
        [Column("idHoliday", CanBeNull = false)]
        [TypeColumn("Id")]
        public abstract Int32 idHoliday
        {
            set;
            get;
        }

        /// <summary>
        /// The holiday date
        /// </summary>
        [Column("holidayDate", CanBeNull = false)]
        public abstract DateTime holidayDate
        {
            set;
            get;
        }

        /// <summary>
        /// The holiday description
        /// </summary>
        [Column("holidayDescription")]
        public abstract String holidayDescription
        {
            set;
            get;
        }

        /// <summary>
        /// Holiday schema
        /// </summary>
        [CompositionMultipleRelationOwner(true)]
        [Column("idHolidaySchema", CanBeNull = false)]
        public abstract HolidaySchema idHolidaySchema
        {
            set;
            get;
        }
                        
        /// <summary>
        /// Holiday set identifier (GUID Version)
        /// </summary>
        [TypeColumn("Guid")]
        [Column("guidHolidaySet", CanBeNull = false)]
        public abstract Guid guidHolidaySet
        {
            set;
            get;
        }

        /// <summary>
        /// Holiday set deployment
        /// </summary>
        [Column("dplyHolidaySet", CanBeNull = false)]
        public abstract Int32 dplyHolidaySet
        {
            set;
            get;
        }

    }
    #endregion
}
