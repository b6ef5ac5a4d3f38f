/*
 * Merges one authorization item's permissions into a caller-supplied list of permission-owner
 * pairs, changing that list in place, when the item applies to a given integrant. Verify chooses
 * the path by the runtime type of item.Assigned. A group applies if the group services report the
 * integrant as a member, and a user applies if its Id compares equal to the integrant's Id. Any
 * other Assigned, including null, leaves the list unchanged. User permissions replace an entry of
 * the same Type, while group permissions are only added, so the order in which items are verified
 * changes the result.
 */
using Prirenor.Catalog;
using Prirenor.Injection.Attributes;
using Prirenor.MD.BusinessEntities.MetadataSecurity;
using System.Collections.Generic;

namespace Prirenor.MD.Services.MetadataSecurity
{
    [DefaultInterfaceImplementation(LifetimeScope = Injection.Attributes.LifetimeScopeType.Transient)]
    public class VerifyMetadataAuthorizationItem : IVerifyMetadataAuthorizationItem
    {
        private IMetadataAuthorizationGroupServices _groupServices;

        public VerifyMetadataAuthorizationItem(IMetadataAuthorizationGroupServices groupServices)
        {
            this._groupServices = groupServices;
        }

        public void Verify(Integrant integrantToFind, MetadataAuthorizationItem item, List<PermissionOwner> permissions)
        {
            if (item.Assigned is MetadataAuthorizationGroup)
            {
                bool exists = this._groupServices.ExistsIntegrantInGroup(integrantToFind, (MetadataAuthorizationGroup)item.Assigned);

                if (exists)
                {
                    this.UpdatePermissionsGroup(item.Permissions, permissions);
                }
            }
            else if (item.Assigned is MetadataAuthorizationUser)
            {
                if (item.Assigned.Id.CompareTo(integrantToFind.Id) == 0)
                {
                    this.UpdatePermissionsUser(item.Permissions, permissions);
                }
            }
        }

        private void UpdatePermissionsUser(List<MetadataAuthorizationPermission> itemPermissions, List<PermissionOwner> configurationPermissions)
        {
            foreach (MetadataAuthorizationPermission itemPermission in itemPermissions)
            {
                // Exists followed by Find removes only the first entry with the same Type,
                // whatever its owner or Access. For example, the list [T/A group, T/B group] plus
                // a user item T/C ends as [T/B group, T/C user].
                if (configurationPermissions.Exists(p => p.Permission.Type == itemPermission.Type))
                {
                    PermissionOwner permissionToRemove = configurationPermissions.Find(p => p.Permission.Type == itemPermission.Type);
                    configurationPermissions.Remove(permissionToRemove);
                }

                PermissionOwner newPermissionOwner = new PermissionOwner();
                newPermissionOwner.Permission = itemPermission;
                newPermissionOwner.Owner = Objects.User;

                configurationPermissions.Add(newPermissionOwner);
            }
        }

        private void UpdatePermissionsGroup(List<MetadataAuthorizationPermission> itemPermissions, List<PermissionOwner> configurationPermissions)
        {
            foreach (MetadataAuthorizationPermission itemPermission in itemPermissions)
            {
                // A match needs both Type and Access, so a group entry for T/B is still added
                // beside an existing T/A entry. Nothing is ever removed on this path.
                if (!configurationPermissions.Exists(p => p.Permission.Type == itemPermission.Type && p.Permission.Access == itemPermission.Access))
                {
                    PermissionOwner newPermissionOwner = new PermissionOwner();
                    newPermissionOwner.Permission = itemPermission;
                    newPermissionOwner.Owner = Objects.Group;
                    configurationPermissions.Add(newPermissionOwner);
                }
            }
        }
    }
}
