using System;
using PrireNor.PL.PersistenceEngine.Attributes;
namespace PrireNor.PL.Entities.PrireNorObjects.Organizations
{
    #region HolidaySchemaLocation

    /// <summary>
    /// Description: Indicate the schemas that applies for each location 
    /// </summary>
    [Table("HolidaySchemaLocation", TableContentType.Data)]
    public abstract class HolidaySchemaLocation
    {

        /// <summary>
        /// Holiday schema
        /// </summary>
        [ReferenceRelationUsed(true)]
        [Column("idHolidaySchema", CanBeNull = false)]
        public abstract HolidaySchema idHolidaySchema
        {
            set;
            get;
        }

        /// <summary>
        /// Location identifier
        /// </summary>
        [CompositionMultipleRelationOwner(true)]
        [Column("idLocation", CanBeNull = false)]
        public abstract Location idLocation
        {
            set;
            get;
        }
                
        /// <summary>
        /// Holiday schema Location identifier (String Version)
        /// </summary>
        [Column("guidHolidaySchemaLocation", CanBeNull = false)]
        [TypeColumn("Guid")]
        public abstract Guid guidHolidaySchemaLocation
        {
            set;
            get;
        }

        /// <summary>
        /// Holiday schema Location identifier
        /// </summary>
        [Column("idHolidaySchemaLocation", CanBeNull = false)]
        [TypeColumn("Id")]
        public abstract Int32 idHolidaySchemaLocation
        {
            set;
            get;
        }

        /// <summary>
        /// Deployment State
        /// </summary>
        [Column("dplyHolidaySchemaLocation", CanBeNull = false)]
        public abstract Int32 dplyHolidaySchemaLocation
        {
            set;
            get;
        }

    }
    #endregion

}
