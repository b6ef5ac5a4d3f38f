/*
 * Computes the metadata permissions that a user or group integrant has on an object, working over
 * catalog-stored authorization records. GetById and GetAll load authorizations and swap each
 * item's Assigned reference for the full group or user returned by the matching service.
 * GetPermissions finds the one authorization whose parent is the object. It then lets
 * IVerifyMetadataAuthorizationItem gather matching permissions into PermissionOwner records and
 * merges them in CleanPermissions. With no authorization, or one without items, Modify and
 * Creation are allowed by default.
 */
using System;
using System.Collections.Generic;
using Prirenor.Catalog;
using Prirenor.MD.BusinessEntities.MetadataSecurity;
using Prirenor.MD.Catalog;
using Prirenor.MD.Services;
using Prirenor.MD.Services.MetadataSecurity;
using Prirenor.Injection.Attributes;

namespace Prirenor.MD.Services.MetadataSecurity
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    public class MetadataAuthorizationServices : ServiceBase<MetadataAuthorization>, IMetadataAuthorizationServices
    {
        /// <summary>
        /// A separate reference is kept so that GetPermissions can query authorizations by parent
        /// identifier directly.
        /// </summary>
        private readonly ICatalogServices _catalogService;
        private IMetadataAuthorizationGroupServices _groupServices;
        private IMetadataAuthorizationUserServices _userServices;
        private IVerifyMetadataAuthorizationItem _verifyMetadataAuthorizationItem;

        public MetadataAuthorizationServices(ICatalogServices catalogService, IMetadataAuthorizationGroupServices groupServices, IMetadataAuthorizationUserServices userServices, IVerifyMetadataAuthorizationItem verifyMetadataAuthorizationItem)
            : base(catalogService)
        {
            _catalogService = catalogService;
            _groupServices = groupServices;
            _userServices = userServices;
            _verifyMetadataAuthorizationItem = verifyMetadataAuthorizationItem;
        }

        public List<MetadataAuthorization> GetAll()
        {
            // A null result from the base service becomes an empty list, so callers never get null
            // back.
            var authorizations = base.GetAll() ?? new List<MetadataAuthorization>();
            foreach (var authorization in authorizations)
            {
                GetAssigned(authorization);
            }

            return authorizations;
        }

        /// <summary>
        /// Get an authorization by its identifier with its associated permissions
        /// </summary>
        /// <returns></returns>
        public MetadataAuthorization GetById(Guid id)
        {
            // A missing identifier yields a new, empty authorization instead of null, and
            // GetAssigned still runs on it.
            var authorization = base.GetById(id) ?? new MetadataAuthorization();

            GetAssigned(authorization);

            return authorization;
        }

        /// <summary>
        /// Get a list of permissions that are assigned to users and groups of an object.
        /// </summary>
        /// <param name="integrant">Integrant user or group</param>
        /// <param name="id">Identifier of the object to get the authorization</param>
        /// <returns>A list of IAuthorizationPermission</returns>
        public List<MetadataAuthorizationPermission> GetPermissions(Integrant integrant, Guid id)
        {

            // Both checks throw ArgumentException, with the parameter name as the message.
            if (integrant == null) { throw new ArgumentException("integrant"); }
            if (id.Equals(Guid.Empty)) { throw new ArgumentException("id"); }

            // Access to this object
            List<MetadataAuthorizationPermission> permissions = new List<MetadataAuthorizationPermission>();
            // Authorizations are looked up by the object's identifier as their parent, so each
            // object is expected to own at most one.
            List<MetadataAuthorization> metadataAuthorizations = _catalogService.LoadByParentId<MetadataAuthorization>(id);
            if (metadataAuthorizations == null || metadataAuthorizations.Count == 0)
            {
                // Without any authorization record the object is open: Modify/Allow followed by
                // Creation/Allow.
                permissions.AddRange(GetModifyPermission());
                permissions.AddRange(GetCreationPermission());
            }
            else if (metadataAuthorizations.Count > 1)
            {
                // More than one authorization for the same object is treated as inconsistent data
                // and stops the lookup.
                throw new Exception(string.Format("Prirenor object with more than one MetadataAuthorization to: {0}", id));
            }
            else
            {
                // If an authorization is found
                MetadataAuthorization authorization = GetById(metadataAuthorizations[0].Id);

                // Takes the default modification permission
                if (authorization.Items.Count == 0)
                {
                    permissions.AddRange(GetModifyPermission());
                    permissions.AddRange(GetCreationPermission());
                }
                else
                {
                    // Verify adds to this list for each item. If no item matches the integrant,
                    // CleanPermissions gets an empty list and the result is empty, with no default
                    // permissions.
                    List<PermissionOwner> permissionOwners = new List<PermissionOwner>();

                    foreach (MetadataAuthorizationItem item in authorization.Items)
                    {
                        _verifyMetadataAuthorizationItem.Verify(integrant, item, permissionOwners);
                    }

                    permissions = CleanPermissions(permissionOwners);
                }
            }

            return permissions;
        }

        /// <summary>
        /// Elimina los permisos duplicados y aquellos que tengan prioridad baja
        /// </summary>
        /// <param name="permissionOwners"></param>
        private List<MetadataAuthorizationPermission> CleanPermissions(List<PermissionOwner> permissionOwners)
        {
            // The permissions are merged in two passes. Example: group-owned Modify/Allow twice
            // plus Creation/Allow, and a user-owned Modify/Allow, give [Creation/Allow,
            // Modify/Allow].
            List<MetadataAuthorizationPermission> permissions = new List<MetadataAuthorizationPermission>();

            #region Busca los permisos asignados

            // Busca los permisos asignados
            List<PermissionOwner> allowed = permissionOwners.FindAll(p => p.Owner == Objects.User);

            // Busca los permisos sin acceso
            List<PermissionOwner> forbidden = permissionOwners.FindAll(p => p.Owner == Objects.Group);

            // Agrega los permisos asignados a la lista de permisos finales
            foreach (PermissionOwner permissionOwner in forbidden)
            {
                // Group-owned permissions are added once for each Type and Access pair, so exact
                // duplicates collapse.
                if (!permissions.Exists(p => p.Type == permissionOwner.Permission.Type && p.Access == permissionOwner.Permission.Access))
                {
                    permissions.Add(permissionOwner.Permission);
                }
            }

            #endregion

            #region Agrega los permisos de bloqueo y que no esten duplicados con asignaciones

            // Agrega los permisos de bloqueo y que no esten duplicados con asignaciones
            foreach (PermissionOwner permissionOwner in allowed)
            {
                // A user-owned permission replaces every permission of the same Type, whatever its
                // Access. Because of this, a later user-owned entry of one Type also replaces an
                // earlier one.
                if (permissions.Exists(p => p.Type == permissionOwner.Permission.Type))
                {
                    permissions.RemoveAll(p => p.Type == permissionOwner.Permission.Type);
                }
                permissions.Add(permissionOwner.Permission);
            }

            #endregion

            return permissions;
        }

        /// <summary>
        /// Gets all the assigned (User or Group) to a Authorization
        /// </summary>
        /// <param name="authorization"></param>
        private void GetAssigned(MetadataAuthorization authorization)
        {
            // Assigned entries that are neither a group nor a user keep their original reference.
            foreach (var item in authorization.Items)
            {
                if (item.Assigned as MetadataAuthorizationGroup != null)
                {
                    // Resolving through the group service also loads that group's integrants.
                    item.Assigned = _groupServices.GetById(item.Assigned.Id);
                }
                else if (item.Assigned as MetadataAuthorizationUser != null)
                {
                    item.Assigned = _userServices.GetById(item.Assigned.Id);
                }
            }
        }

        /// <summary>
        /// Gives a fresh one-element list on each call, so callers can add to it safely.
        /// </summary>
        private List<MetadataAuthorizationPermission> GetModifyPermission()
        {
            List<MetadataAuthorizationPermission> permissions = new List<MetadataAuthorizationPermission>();

            MetadataAuthorizationPermission permission = new MetadataAuthorizationPermission();

            permission.Type = MetadataAuthorizationPermissionType.Modify;
            permission.Access = MetadataAuthorizationPermissionAccess.Allow;
            permissions.Add(permission);

            return permissions;
        }

        private List<MetadataAuthorizationPermission> GetCreationPermission()
        {
            List<MetadataAuthorizationPermission> permissions = new List<MetadataAuthorizationPermission>();

            MetadataAuthorizationPermission permission = new MetadataAuthorizationPermission();

            permission.Type = MetadataAuthorizationPermissionType.Creation;
            permission.Access = MetadataAuthorizationPermissionAccess.Allow;
            permissions.Add(permission);

            return permissions;
        }
    }

    /// <summary>
    /// Pairs a permission with whether it came from a user or a group assignment; CleanPermissions
    /// uses Owner to give user-owned entries precedence.
    /// </summary>
    public class PermissionOwner
    {
        public MetadataAuthorizationPermission Permission { get; set; }
        public Objects Owner { get; set; }
    }

}
