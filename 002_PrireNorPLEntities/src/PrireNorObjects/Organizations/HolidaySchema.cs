using System;
using System.Collections.Generic;
using PrireNor.PL.PersistenceEngine.Attributes;
namespace PrireNor.PL.Entities.PrireNorObjects.Organizations
{
    #region Holiday Schema

    /// <summary>
    /// Description: The available holidays schemas
    /// </summary>
    [Table("HolidaySchema", TableContentType.Data)]
    public abstract class HolidaySchema
    {
        /// <summary>
        /// Holiday schema identifier
        /// </summary>
        [Column("idHolidaySchema", CanBeNull = false)]
        [TypeColumn("Id")]
        public abstract Int32 idHolidaySchema
        {
            set;
            get;
        }

        /// <summary>
        /// Holiday Schema Name. This is the value that will be applied in the code
        /// </summary>
        [Column("HolidaySchemaName")]
        [TypeColumn("Name")]
        public abstract String HolidaySchemaName
        {
            set;
            get;
        }
                
        /// <summary>
        /// Holiday schema identifier (String Version)
        /// </summary>
        [Column("guidHolidaySchema", CanBeNull = false)]
        [TypeColumn("Guid")]
        public abstract Guid guidHolidaySchema
        {
            set;
            get;
        }

        /// <summary>
        /// Deployment State
        /// </summary>
        [Column("dplyHolidaySchema", CanBeNull = false)]
        public abstract Int32 dplyHolidaySchema
        {
            set;
            get;
        }

        /// <summary>
        /// Describes the relation weak entities HolidaySchema-HolidaySet.
        /// </summary>
        [CompositionMultipleRelationParts(true, "idHolidaySchema")]
        public abstract List<HolidaySet> HolidaySetList { set; get; }

    }
    #endregion
}
