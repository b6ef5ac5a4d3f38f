/*
 * Loads user groups from the relational DataContext, either all at once or one by Guid. Both paths
 * convert each stored group into a UserGroup entity through the shared GetUserGroup mapping.
 */
using System;
using System.Collections.Generic;

using PrireNor.DataServices;

using Prirenor.MD.BusinessEntities.Organizations;
using Prirenor.Injection.Attributes;
using Prirenor.MD.Services.Persistence.Relational;

namespace Prirenor.MD.Services.Organizations
{
    [DefaultInterfaceImplementation(LifetimeScope = Injection.Attributes.LifetimeScopeType.Transient)]
    internal class UserGroupSource : RelationalSourceBase<UserGroup>, IUserGroupSource
    {
        protected override List<UserGroup> OverrideLoad()
        {
            var oldList = DataContext.Organization.GetAllUserGroups();
            var newList = new List<UserGroup>();

            // A null result from the DataContext gives an empty list rather than null.
            if (oldList != null)
            {
                foreach (var oldUserGroup in oldList)
                {
                    newList.Add(this.GetUserGroup(oldUserGroup));
                }
            }

            return newList;
        }

        protected override UserGroup OverrideLoad(Guid id)
        {
            // An empty Guid throws ArgumentException, and a Guid with no stored user group returns
            // null.
            if (id == Guid.Empty) {
                throw new ArgumentException("id");
            }

            var oldUserGroup = DataContext.Organization.GetObjectByGuid<PrireNor.BusinessEntities.Organization.UserGroup>(id);
            if (oldUserGroup == null) {
                return null;
            }
            var newUserGroup = this.GetUserGroup(oldUserGroup);

            return newUserGroup;
        }

        /// <summary>
        /// Both load paths use this mapping, which fills the UserGroup constructor from the stored
        /// group's Guid, Name and DisplayName.
        /// </summary>
        private UserGroup GetUserGroup(PrireNor.BusinessEntities.Organization.UserGroup oldUserGroup)
        {
            var newUserGroup = new UserGroup(oldUserGroup.Guid, oldUserGroup.Name, oldUserGroup.DisplayName, oldUserGroup.DisplayName);

            return newUserGroup;
        }

    }

}
