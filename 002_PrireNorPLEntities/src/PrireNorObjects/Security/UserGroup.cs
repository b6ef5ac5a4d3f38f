using System;
using System.Collections.Generic;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Security
{
    /// <summary>
    /// Class that represents the PrireNor Object UserGroup
    /// </summary>
    [TableAttribute("BAUserGroup", TableContentType.Metadata)]
    public abstract class UserGroup
    {
        /// <summary>
        /// Identifier.
        /// </summary>
        [TypeColumn("Id")]
        [ColumnAttribute("idBAUserGroup", CanBeNull = false)]
        public abstract int idBAUserGroup { get; set; }

        /// <summary>
        /// UserGroup name.
        /// </summary>
        [TypeColumn("Name")]
        [ColumnAttribute("userGroupName", CanBeNull = false)]
        public abstract string userGroupName { get; set; }

        /// <summary>
        /// UserGroup description.
        /// </summary>
        [ColumnAttribute("userGroupDescription")]
        public abstract string userGroupDescription { get; set; }

        /// <summary>
        /// UserGroup display name.
        /// </summary>
        [ColumnAttribute("userGroupDisplayName", CanBeNull = false)]
        public abstract string userGroupDisplayName { get; set; }

        /// <summary>
        /// Identifier and tracking field
        /// </summary>
        [TypeColumn("Guid")]
        [ColumnAttribute("guidBAUserGroup", CanBeNull = false)]
        public abstract Guid guidBAUserGroup { get; set; }

        /// <summary>
        /// Deployment field.
        /// </summary>
        [ColumnAttribute("dplyBAUserGroup", CanBeNull = false)]
        public abstract int dplyBAUserGroup { get; set; }

        /// <summary>
        /// UserGroupFilter collection
        /// </summary>
        [CompositionMultipleRelationPartsAttribute(true, "idBAUserGroup")]
        public abstract List<UserGroupFilter> UserGroupFilterList { get; set; }
    }
}
