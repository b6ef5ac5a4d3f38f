/*
 * Loads roles from the relational DataContext, either all at once or one by Guid. Both load paths
 * convert each stored role through the shared GetRole mapping, so they build entities the same
 * way.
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
    internal class RoleSource : RelationalSourceBase<Role>, IRoleSource
    {
        protected override List<Role> OverrideLoad()
        {
            var oldList = DataContext.Organization.GetAllRoles();
            var newList = new List<Role>();

            // A null result from the DataContext gives an empty list rather than null.
            if (oldList != null)
            {
                foreach (var oldRole in oldList)
                {
                    newList.Add(this.GetRole(oldRole));
                }
            }

            return newList;
        }

        protected override Role OverrideLoad(Guid id)
        {
            // An empty Guid throws ArgumentException, and a Guid with no stored role returns null.
            if (id == Guid.Empty) {
                throw new ArgumentException("id");
            }

            var oldRole = DataContext.Organization.GetObjectByGuid<PrireNor.BusinessEntities.Organization.Role>(id);
            if (oldRole == null) {
                return null;
            }
            var newRole = this.GetRole(oldRole);

            return newRole;
        }

        private Role GetRole(PrireNor.BusinessEntities.Organization.Role oldRole)
        {
            var newRole = new Role(oldRole.Guid, oldRole.Name, oldRole.DisplayName, oldRole.DisplayName);

            return newRole;
        }

    }

}
