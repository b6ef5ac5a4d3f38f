using System;
using System.Collections.Generic;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Organizations
{
    #region Location

    /// <summary>
    /// A node in the location tree of an organization, with its own working time schema, time zone
    /// and holiday schemas.
    /// </summary>
    [Table("Location", TableContentType.Data)]
    public abstract class Location
    {
        /// <summary>
        /// Location identifier
        /// </summary>
        [Column("idLocation", CanBeNull = false)]
        [TypeColumn("Id")]
        public abstract Int32 idLocation
        {
            set;
            get;
        }

        /// <summary>
        /// Name of the Location
        /// </summary>
        [Column("locName", CanBeNull = false)]
        [TypeColumn("Name")]
        public abstract String locName
        {
            set;
            get;
        }

        /// <summary>
        /// Parent Location
        /// </summary>
        [ReferenceRelationUsed(true)]
        [Column("idParentLocation")]
        public abstract Location idParentLocation
        {
            set;
            get;
        }

        /// <summary>
        /// location identifier
        /// </summary>
        [Column("guidLocation", CanBeNull = false)]
        [TypeColumn("Guid")]
        public abstract Guid guidLocation
        {
            set;
            get;
        }

        /// <summary>
        /// Location display name
        /// </summary>
        [Column("locDisplayName")]
        public abstract String locDisplayName
        {
            set;
            get;
        }

        /// <summary>
        /// Location description
        /// </summary>
        [Column("locDescription")]
        public abstract String locDescription
        {
            set;
            get;
        }

        /// <summary>
        /// Costo asociado a la Locacion
        /// </summary>
        [Column("costLocation")]
        public abstract Nullable<Double> costLocation
        {
            set;
            get;
        }

        /// <summary>
        /// Ancestro
        /// </summary>
        [Column("ancestorPath")]
        public abstract String ancestorPath
        {
            set;
            get;
        }

        /// <summary>
        /// Deployment State
        /// </summary>
        [Column("dplyLocation", CanBeNull = false)]
        public abstract Int32 dplyLocation
        {
            set;
            get;
        }

        /// <summary>
        /// Working Time Schema
        /// </summary>
        [Column("idWorkingTimeSchema")]
        [ReferenceRelationUsed(true)]
        public abstract WorkingTimeSchema idWorkingTimeSchema
        {
            set;
            get;
        }

        /// <summary>
        /// Reference the Organization to with this Location belongs
        /// </summary>		
        [ReferenceRelationUsed(true)]
        [Column("idOrg", CanBeNull = false)]
        public abstract Organization idOrg
        {
            set;
            get;
        }

        /// <summary>
        /// Location time zone identifier
        /// </summary>
        [ReferenceRelationUsed(true)]
        [Column("idTimeZone")]
        public abstract PrireNor.PL.Entities.PrireNorObjects.Organizations.TimeZone idTimeZone
        {
            set;
            get;
        }

        /// <summary>
        /// Describes the relation weak entities Location-HolidaySchemaLocation.
        /// </summary>
        [CompositionMultipleRelationParts(true, "idLocation")]
        public abstract List<HolidaySchemaLocation> HolidaySchemaLocationList { set; get; }
    }
    #endregion
}
