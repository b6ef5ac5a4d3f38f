using System;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Organizations
{
    #region Organization

    /// <summary>
    /// Top-level organization row; locations and positions reference it through idOrg.
    /// </summary>
    [Table("Org", TableContentType.Data)]
    public abstract class Organization
    {
        /// <summary>
        /// The organization identifier
        /// </summary>
        [Column("idOrg", CanBeNull = false)]
        [TypeColumn("Id")]
        public abstract Int32 idOrg
        {
            set;
            get;
        }

        /// <summary>
        /// The organization name
        /// </summary>
        [Column("orgName", CanBeNull = false)]
        [TypeColumn("Name")]
        public abstract String orgName
        {
            set;
            get;
        }

        /// <summary>
        /// Date of the organization creation
        /// </summary>
        [Column("orgCreationDate", CanBeNull = false)]
        public abstract DateTime orgCreationDate
        {
            // Required creation date of the organization.
            set;
            get;
        }

        /// <summary>
        /// Organization identifier
        /// </summary>
        [Column("guidOrganization", CanBeNull = false)]
        [TypeColumn("Guid")]
        public abstract Guid guidOrganization
        {
            set;
            get;
        }

        /// <summary>
        /// Reference to holiday schema
        /// </summary>		
        [Column("idHolidaySchema")]
        [ReferenceRelationUsed(true)]
        public abstract HolidaySchema idHolidaySchema
        {
            set;
            get;
        }

        /// <summary>
        /// Reference to working time schema
        /// </summary>		
        [Column("idWorkingTimeSchema")]
        [ReferenceRelationUsed(true)]
        public abstract WorkingTimeSchema idWorkingTimeSchema
        {
            set;
            get;
        }

        /// <summary>
        /// Deployment state
        /// </summary>
        [Column("dplyOrganization", CanBeNull = false)]
        public abstract Int32 dplyOrganization
        {
            set;
            get;
        }

        /// <summary>
        /// Organization time zone identifier
        /// </summary>		
        [ReferenceRelationUsed(true)]
        [Column("idTimeZone")]
        public abstract PrireNor.PL.Entities.PrireNorObjects.Organizations.TimeZone idTimeZone
        {
            set;
            get;
        }
    }
    #endregion
}
