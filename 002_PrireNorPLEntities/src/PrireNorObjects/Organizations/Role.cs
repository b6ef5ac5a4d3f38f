/*
 * Maps the Role table to an abstract entity in which idRole, roleName and guidRole are marked as
 * the type's Id, Name and Guid columns. The display name and description are optional strings,
 * every other column is declared with CanBeNull = false, and the deployment state is a plain
 * Int32.
 */
using System;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Organizations
{
    #region Role

    /// <summary>
    /// Role has no reference or composition attributes, so it links to no other entity from this
    /// side, and its accessors are abstract with no body.
    /// </summary>
    [Table("Role", TableContentType.Data)]
    public abstract class Role
    {
        /// <summary>
        /// The role identifier
        /// </summary>
        [Column("idRole", CanBeNull = false)]
        [TypeColumn("Id")]
        public abstract Int32 idRole
        {
            set;
            get;
        }

        /// <summary>
        /// The role name
        /// </summary>
        [Column("roleName", CanBeNull = false)]
        [TypeColumn("Name")]
        public abstract String roleName
        {
            set;
            get;
        }

        /// <summary>
        /// Role identifier
        /// </summary>
        [Column("guidRole", CanBeNull = false)]
        [TypeColumn("Guid")]
        public abstract Guid guidRole
        {
            set;
            get;
        }

        /// <summary>
        /// Role display name
        /// </summary>
        [Column("roleDisplayName")]
        public abstract String roleDisplayName
        {
            set;
            get;
        }

        /// <summary>
        /// Role description
        /// </summary>
        [Column("roleDescription")]
        public abstract String roleDescription
        {
            set;
            get;
        }

        /// <summary>
        /// Deployment state
        /// </summary>
        [Column("dplyRole", CanBeNull = false)]
        public abstract Int32 dplyRole
        {
            set;
            get;
        }
    }
    #endregion
}
