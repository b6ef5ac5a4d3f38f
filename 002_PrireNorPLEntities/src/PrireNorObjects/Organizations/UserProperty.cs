using System;
using PrireNor.PL.Entities.PrireNorObjects.Organizations.Constant;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Organizations
{
    #region UserProperty

    /// <summary>
    /// Configurable user property shown on user forms, optionally bound to an attribute, entity or
    /// fact.
    /// </summary>
    [Table("UserProperty", TableContentType.Data)]
    public abstract class UserProperty
    {
        /// <summary>
        /// User property identifier
        /// </summary>
        [Column("idUserProperty", CanBeNull = false)]
        [TypeColumn("Id")]
        public abstract Int32 idUserProperty
        {
            set;
            get;
        }

        /// <summary>
        /// The user property name (this is the value that will be applied in the code)
        /// </summary>
        [Column("userPropertyName", CanBeNull = false)]
        [TypeColumn("Name")]
        public abstract String userPropertyName
        {
            set;
            get;
        }

        /// <summary>
        /// The user property display name
        /// </summary>
        [Column("userPropertyDisplayName", CanBeNull = false)]
        public abstract String userPropertyDisplayName
        {
            set;
            get;
        }

        /// <summary>
        /// The user property descrption
        /// </summary>
        [Column("userPropertyDescription")]
        public abstract String userPropertyDescription
        {
            set;
            get;
        }

        /// <summary>
        /// Help text
        /// </summary>
        [Column("userPropertyHelpText")]
        public abstract String userPropertyHelpText
        {
            set;
            get;
        }

        /// <summary>
        /// Attribute
        /// </summary>
        [ReferenceRelationUsed(true)]
        [Column("idAttrib")]
        public abstract PrireNor.PL.Entities.PrireNorObjects.Entities.Attribute idAttrib
        {
            set;
            get;
        }

        /// <summary>
        /// Entity
        /// </summary>
        [ReferenceRelationUsed(true)]
        [Column("idEnt")]
        public abstract PrireNor.PL.Entities.PrireNorObjects.Entities.Entity idEnt
        {
            set;
            get;
        }

        /// <summary>
        /// Fact
        /// </summary>
        [ReferenceRelationUsed(true)]
        [Column("idFact")]
        public abstract PrireNor.PL.Entities.PrireNorObjects.Entities.Fact idFact
        {
            set;
            get;
        }

        /// <summary>
        /// User Property Type		
        /// </summary>
        [ReferenceRelationUsed(true)]
        [Column("idUserPropertyType", CanBeNull = false)]
        public abstract UserPropertyType idUserPropertyType
        {
            set;
            get;
        }

        /// <summary>
        /// The display order in user form
        /// </summary>
        [Column("upDisplayOrder", CanBeNull = false)]
        public abstract Int32 upDisplayOrder
        {
            set;
            get;
        }

        /// <summary>
        /// Indicates if the user property is visible in the forms
        /// </summary>
        [Column("upVisible", CanBeNull = false)]
        public abstract Boolean upVisible
        {
            set;
            get;
        }

        /// <summary>
        /// Indicents if the user property is editable
        /// </summary>
        [Column("upEditable", CanBeNull = false)]
        public abstract Boolean upEditable
        {
            set;
            get;
        }

        /// <summary>
        /// Indicates if the user property is required (validation must be)
        /// </summary>
        [Column("upRequired", CanBeNull = false)]
        public abstract Boolean upRequired
        {
            set;
            get;
        }

        /// <summary>
        /// Indicates if the user property is available for asssigment
        /// in the organizational chart
        /// </summary>
        [Column("upAvailableForAssignation", CanBeNull = false)]
        public abstract Boolean upAvailableForAssignation
        {
            set;
            get;
        }

        /// <summary>
        /// User property identifier (String version)
        /// </summary>
        [Column("guidUserProperty", CanBeNull = false)]
        [TypeColumn("Guid")]
        public abstract Guid guidUserProperty
        {
            set;
            get;
        }

        /// <summary>
        /// The deployment state
        /// </summary>
        [Column("dplyUserProperty", CanBeNull = false)]
        public abstract Int32 dplyUserProperty
        {
            set;
            get;
        }
  
        /// <summary>
        /// Specifies if the property can be administrate by the user
        /// </summary>
        [Column("upUserAdministrable")]
        public abstract Nullable<Boolean> upUserAdministrable
        {
            set;
            get;
        }

        /// <summary>
        /// Specifies if the property is only visible by developer users
        /// </summary>
        [Column("upVisibleOnlyInDev", CanBeNull = false)]
        public abstract Boolean upVisibleOnlyInDev
        {
            set;
            get;
        }

        /// <summary>
        /// Indicates if the user property is basic (login, name and some others)
        /// </summary>
        [Column("upIsBasic", CanBeNull = false)]
        public abstract Boolean upIsBasic
        {
            set;
            get;
        }
    }
    #endregion
}
