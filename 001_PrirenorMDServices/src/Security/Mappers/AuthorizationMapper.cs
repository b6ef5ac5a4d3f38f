/*
 * Converts stored authorization configurations, grouped by object type, into Authorization
 * entities with items and permissions. GetAuthorizationBE walks every configuration of every
 * object type and resolves the secured object's GUID through the IObjectGuidService the factory
 * returns for that type. Configurations that share parent GUID and object type are merged into one
 * Authorization. Inside it, each user group and role gets one AuthorizationItem, to which every
 * matching configuration adds a Permission. The deployment state of each newly created
 * Authorization is recorded in the caller's dictionary under its Id.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.MapFactory;
using Prirenor.MD.BusinessEntities.Security;
using PrireNor.BusinessEntities.Organization;
using PrireNor.BusinessEntities.Security;
using PrireNor.Commons.Collections;
using PrireNor.DataServices;
using Vision.DA;
using PersistenceExceptions = Vision.Persistence.Exceptions;
using AuthorizationObjectType = Prirenor.MD.BusinessEntities.Security.AuthorizationObjectType;

namespace Prirenor.MD.Services.Security.Mappers
{
    [DefaultInterfaceImplementation(LifetimeScope = Prirenor.Injection.Attributes.LifetimeScopeType.LifetimeScoped)]
	public class AuthorizationMapper : IAuthorizationMapper
    {
        #region Dependencies

        /// <summary>
        /// Factory that returns the IObjectGuidService mapped to an AuthorizationObjectType, used
        /// to turn object ids into GUIDs.
        /// </summary>
        private IObjectGuidServiceFactory _objectGuidService;

        #endregion

        public AuthorizationMapper(IObjectGuidServiceFactory objectGuidService)
        {
            _objectGuidService = objectGuidService;
        }

        #region IAuthorizationMapper

        public List<Authorization> GetAuthorizationBE(List<PrireNor.BusinessEntities.Security.AuthorizationObjectType> authorizationObjectTypes, ref CDictionary<Guid, PrireNor.BusinessEntities.MetadataDeploymentState> rowsDeploymentStatus)
        {
            var result = new List<Authorization>();

            foreach(var item in authorizationObjectTypes)
            {
                foreach(var authorizationConfiguration in item.AuthorizationConfigurations)
                {
                    // The stored type's numeric Id is cast to the metadata enum by value.
                    var objectType = (AuthorizationObjectType)item.Id;

                    var idGuid = _objectGuidService.GetInstance(objectType);

                    // Module-visibility permissions stored against workflow classes are moved to
                    // the Modules type, with the GUID service swapped to match. They are therefore
                    // grouped and named under Modules, not WfClass.
                    if (objectType == AuthorizationObjectType.WfClass && authorizationConfiguration.PermissionType == (int)AuthorizationPermissionType.ModuleVisibility)
                    {
						objectType = AuthorizationObjectType.Modules;
                        idGuid = _objectGuidService.GetInstance(AuthorizationObjectType.Modules);
                    }

                    Guid guidParent;
                    // An object whose GUID cannot be found is skipped, together with all of that
                    // configuration's group and role permissions.
                    try
                    {
                        guidParent = idGuid.GetObjectGuid(authorizationConfiguration.ObjectId);
                    }
                    catch(PersistenceExceptions.InstanceNotFoundException)
                    {
                        continue;
                    }

                    // Merging key is parent GUID plus object type. For example, two configurations
                    // on the same workflow class with different permission types end in one
                    // Authorization.
                    var authorization =
                        result.Find(
                            p => p.ParentId == guidParent
                                && p.AuthorizationObjectType == objectType);

                    if(authorization == null)
                    {
                        // The first configuration seen for a parent and type supplies the
                        // Authorization Id. The name is built from both, as Auth_{type}_{parent
                        // GUID}.
                        authorization = new Authorization()
                                {
                                    Id = authorizationConfiguration.Guid,
                                    AuthorizationObjectType = objectType,
                                    Name = string.Format("Auth_{0}_{1}", objectType, guidParent),
                                    ParentId = guidParent
                                };

                        result.Add(authorization);
                        // The state is recorded only when the Authorization is created, so
                        // configurations merged into it later add no entry.
                        rowsDeploymentStatus.Add(authorization.Id, authorizationConfiguration.DeploymentState);
                    }

                    //Add user groups
                    foreach(var configGroup in authorizationConfiguration.AuthorizationConfigurationGroups)
                    {
                        // The group is loaded by its integer id to get the Guid that identifies an
                        // existing item for it.
                        var userGroup = DataContext.Organization.GetObjectById<UserGroup>(configGroup.IdUserGroup);

                        var authItem = authorization.Items.Find(p => p.AuthorizationGroup != null && p.AuthorizationGroup.Id == userGroup.Guid);

                        if(authItem == null)
                        {
                            authItem = GetAuthorizationItem(AuthorizationItemType.UserGroup, null, userGroup);
                            authorization.Items.Add(authItem);
                        }

                        // Every configuration appends one Permission carrying its type and Allow
                        // or Deny; earlier permissions on the item are left as they are.
                        authItem.Permissions.Add(GetPermission(authorizationConfiguration.PermissionType, configGroup.Allow));

                    }

                    //Add roles
                    foreach(var configRole in authorizationConfiguration.AuthorizationConfigurationRoles)
                    {
                        // The role is handled the same way as the user group above, matched on the
                        // role's Guid.
                        var role = DataContext.Organization.GetObjectById<Role>(configRole.IdRole);

                        var authItem = authorization.Items.Find(p => p.AuthorizationRole != null && p.AuthorizationRole.Id == role.Guid);

                        if(authItem == null)
                        {
                            authItem = GetAuthorizationItem(AuthorizationItemType.Role, role, null);
                            authorization.Items.Add(authItem);
                        }

                        authItem.Permissions.Add(GetPermission(authorizationConfiguration.PermissionType, configRole.Allow));
                    }

                }
            }

            return result;
        }

        # endregion

        /// <summary>
        /// The stored int type is cast to the permission enum by value; true maps to Allow and
        /// false to Deny.
        /// </summary>
        private Permission GetPermission(int permissionType, bool isAllowed)
        {
            var permission = new Permission
                {
                    Type = (AuthorizationPermissionType)permissionType,
                    Access = (isAllowed)
                                ? AuthorizationPermissionStatus.Allow
                                : AuthorizationPermissionStatus.Deny
                };
            return permission;
        }


        /// <summary>
        /// Only the argument matching type is read, so the other may be null. A type other than
        /// UserGroup or Role throws ArgumentOutOfRangeException.
        /// </summary>
        private AuthorizationItem GetAuthorizationItem(AuthorizationItemType type, Role role, UserGroup userGroup)
        {
            var item = new AuthorizationItem
                {
                    Type = type
                };

            switch(type)
            {
                case AuthorizationItemType.UserGroup:
                    item.AuthorizationGroup = new AuthorizedUserGroup(userGroup.Guid);
                    break;

                case AuthorizationItemType.Role:
                    item.AuthorizationRole = new AuthorizedRole(role.Guid);
                    break;

                default:
                    throw new ArgumentOutOfRangeException("type");
            }

            return item;
        }

    }
}
