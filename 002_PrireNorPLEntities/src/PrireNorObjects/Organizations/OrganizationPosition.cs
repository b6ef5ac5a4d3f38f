using PrireNor.PL.PersistenceEngine.Attributes;
using System;

namespace PrireNor.PL.Entities.PrireNorObjects.Organizations
{
    #region Organization Position

    /// <summary>
    /// A node in the position hierarchy of an organization, mapped to the OrgPosition table while
    /// the properties use plain names.
    /// </summary>
    [Table("OrgPosition", TableContentType.Data)]
    public abstract class OrganizationPosition
    {
        /// <summary>
        /// Position identifier
        /// </summary>
        [Column("idPosition", CanBeNull = false)]
        [TypeColumn("Id")]
        public abstract Int32 Id
        {
            set;
            get;
        }

        /// <summary>
        /// Name of the Position
        /// </summary>
        [Column("posName")]
        [TypeColumn("Name")]
        public abstract String Name
        {
            set;
            get;
        }

        /// <summary>
        /// Parent Position
        /// </summary>
        [ReferenceRelationUsed(true)]
        [Column("idParentPosition")]
        public abstract OrganizationPosition ParentPosition
        {
            set;
            get;
        }

        /// <summary>
        /// Position identifier
        /// </summary>
        [Column("guidPosition", CanBeNull = false)]
        [TypeColumn("Guid")]
        public abstract Guid Guid
        {
            set;
            get;
        }

        /// <summary>
        /// Position display name
        /// </summary>
        [Column("posDisplayName")]
        public abstract String DisplayName
        {
            set;
            get;
        }

        /// <summary>
        /// Position description
        /// </summary>
        [Column("posDescription")]
        public abstract String Description
        {
            set;
            get;
        }

        /// <summary>
        /// Costo asociado a la posicion
        /// </summary>
        [Column("costPosition")]
        public abstract Nullable<Double> Cost
        {
            set;
            get;
        }

        /// <summary>
        /// Ancestors 
        /// </summary>
        [Column("ancestorPath")]
        public abstract String AncestorPath
        {
            set;
            get;
        }

        /// <summary>
        /// Deployment State
        /// </summary>
        [Column("dplyPosition", CanBeNull = false)]
        public abstract Int32 DeploymentState
        {
            set;
            get;
        }

        /// <summary>
        /// Reference the Organization to with this Position belongs
        /// </summary>		
        [ReferenceRelationUsed(true)]
        [Column("idOrg", CanBeNull = false)]
        public abstract Organization Organization
        {
            set;
            get;
        }
    }
    #endregion
}
