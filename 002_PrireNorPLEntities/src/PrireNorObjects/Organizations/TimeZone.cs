/*
 * Maps the BATimeZone table, whose table and key column names differ from the class name, to an
 * abstract entity with Id, Name and Guid columns plus a deployment state. Unlike in Role and
 * Skill, tzDisplayName is also non-null.
 */
using System;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Organizations
{
    #region TimeZone

    /// <summary>
    /// The class name matches System.TimeZone, so code in another namespace that imports both
    /// System and this namespace gets an ambiguous reference unless it qualifies the name, as
    /// Location and Organization do.
    /// </summary>
    [Table("BATimeZone", TableContentType.Data)]
    public abstract class TimeZone
    {
        /// <summary>
        /// Time zone identifier
        /// </summary>
        [Column("idBATimeZone", CanBeNull = false)]
        [TypeColumn("Id")]
        public abstract Int32 idBATimeZone
        {
            set;
            get;
        }

        /// <summary>
        /// Time zone name
        /// </summary>
        [Column("tzName", CanBeNull = false)]
        [TypeColumn("Name")]
        public abstract String tzName
        {
            set;
            get;
        }

        /// <summary>
        /// Time zone display name
        /// </summary>
        [Column("tzDisplayName", CanBeNull = false)]
        public abstract String tzDisplayName
        {
            set;
            get;
        }

        /// <summary>
        /// Time zone identifier
        /// </summary>
        [TypeColumn("Guid")]
        [Column("guidBATimeZone", CanBeNull = false)]
        public abstract Guid guidBATimeZone
        {
            set;
            get;
        }

        /// <summary>
        /// Deployment state
        /// </summary>
        [Column("dplyBATimeZone", CanBeNull = false)]
        public abstract Int32 dplyBATimeZone
        {
            set;
            get;
        }
    }
    #endregion
}
