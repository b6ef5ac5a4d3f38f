using PrireNor.Defs;
using Prirenor.Injection;
using Prirenor.MD.BusinessEntities.Entities;
using Prirenor.MD.BusinessEntities.Security;
using Prirenor.Organization;
using System;
using System.Collections.Generic;
using System.Linq;
using PrireNor.EntityManager;
using PrireNor.EntityManager.EntityFacade;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.Authorization.Managers
{
    /// <summary>
    /// Process-wide singleton reached through GetAuthorizationConfigurationManager; it keeps no
    /// per-call state.
    /// </summary>
    public class AuthorizationConfigurationManager
    {
        /// <summary>
        /// static object with the instace of the authorization configuration manager
        /// </summary>
        private static readonly AuthorizationConfigurationManager m_oAuthorizationConfigurationManager = new AuthorizationConfigurationManager();

        /// <summary>
        /// Private constructor function
        /// </summary>
        private AuthorizationConfigurationManager()
        {
        }

        /// <summary>
        /// Define if grant the user the permission over a specific object
        /// </summary>
        /// <param name="authorizationItems">authorization items to check ex: Roles, User groups</param>
        /// <param name="oCredential">Prirenor Engine User Credential</param>
        /// <param name="oPermission">Permission to check</param>
        /// <returns>Allow or Deny</returns>
        public AuthorizationJsonPermissionStatus AuthorizationGranted(
            List<AuthorizationJsonItem> authorizationItems, 
            ICredential oCredential, 
            AuthorizationPermissionType oPermission)
        {
            // With no authorization items at all, every permission is allowed.
            var enumStatus = AuthorizationJsonPermissionStatus.Allow;

            if (authorizationItems.Count > 0)
            {
                // Deny is checked first and wins: a user matching both a deny and an allow rule is
                // denied.
                if (IsPermissionDenied(authorizationItems, oCredential, oPermission))
                {
                    enumStatus = AuthorizationJsonPermissionStatus.Deny;
                }
                else
                {
                    if (IsPermissionAllowed(authorizationItems, oCredential, oPermission))
                    {
                        enumStatus = AuthorizationJsonPermissionStatus.Allow;
                    }
                    else
                    {
                        // by default if there are authorization items but 
                        // no one is configured to return allow then the action is deny
                        // and no one is configured to return deny
                        enumStatus = AuthorizationJsonPermissionStatus.Deny;
                    }
                }
            }

            return enumStatus;
        }

        /// <summary>
        /// Evaluate if a user is denied to performa an action
        /// based on the groups or roles that the user belongs and the list of denied groups or roles
        /// the user can be denied if belongs to one the denied roles or group
        ///     a - the list of denied groups or roles, ex: if isAdmin is denied for Finance operation
        ///     b - the roles or groups the user belongs ex: if the current user belongs to isAdmin then will be denied
        /// will return yes if the user is denied to perform the current action
        /// </summary>
        /// <param name="authorizationItems">authorization items</param>
        /// <param name="oCredential">Prirenor Engine User Credential</param>
        /// <param name="oPermission">Permission to check</param>
        /// <returns>true if the user is denied</returns>
        protected bool IsPermissionDenied(
            List<AuthorizationJsonItem> authorizationItems,
            ICredential oCredential,
            AuthorizationPermissionType oPermission)
        {
            // Only rules for the requested permission with Deny status count; Allow rules for the
            // same item are ignored here.
            var deny = false;

            // All operations Denied
            var authorizedUserGroupsAllDeny = new List<AuthorizedUserGroup>();
            var authorizedRolesDeny = new List<AuthorizedRole>();
            var entitiesListDeny = new List<Entity>();

            // Items with null Permissions are skipped, and an item with a null Id throws when it
            // is read.
            foreach (var item in authorizationItems.Where(s => s.Permissions != null))
            {
                foreach (var permission in item.Permissions)
                {
                    if (permission.Type == oPermission && permission.Status == AuthorizationJsonPermissionStatus.Deny)
                    {
                        if (item.Type == AuthorizationItemType.UserGroup)
                        {
                            authorizedUserGroupsAllDeny.Add(new AuthorizedUserGroup(item.Id.Value));
                        }
                        else if (item.Type == AuthorizationItemType.Role)
                        {
                            authorizedRolesDeny.Add(new AuthorizedRole(item.Id.Value));
                        }
                        else if (item.Type == AuthorizationItemType.Stakeholder)
                        {
                            // Resolves the stakeholder entity now, so an unknown id fails here
                            // even when a group already matches.
                            entitiesListDeny.Add(GetStakeHolderEntityFromGuid(item.Id.Value));
                        }
                        else
                        {
                            // Any item type besides group, role or stakeholder aborts the whole
                            // check with an exception.
                            throw new Exception("Not supported type " + item.Type);
                        }
                    }
                }
            }

            // Evaluate groups
            if (authorizedUserGroupsAllDeny.Count > 0)
            {
                // Evaluate if the user belongs the groups
                deny = BelongsUserToGroup(oCredential.UserId, authorizedUserGroupsAllDeny);
            }

            // Last chance to evaluate roles if the user not belong to any group
            if (!deny && authorizedRolesDeny.Count > 0)
            {
                // Roles are checked only when no deny group matched; the first match ends the
                // evaluation.
                deny = BelongsUserToRole(oCredential, authorizedRolesDeny);
            }

            // Last chance to evaluate stakeholders if the user not belong to any group and role
            if (!deny && entitiesListDeny.Count > 0)
            {
                deny = BelongsUserToStakeholder(oCredential.UserId, entitiesListDeny);
            }

            return deny;
        }

        /// <summary>
        /// Evaluate if the user belongs to any of the roles
        /// </summary>
        /// <param name="oCredential">Prirenor Engine User Credential</param>
        /// <param name="roles">Roles</param>
        /// <returns>true or false</returns>
        private bool BelongsUserToRole(ICredential oCredential, List<AuthorizedRole> roles)
        {
            // Returns true as soon as one role matches; an empty list gives false.
            var deny = false;
            foreach (var role in roles)
            {
                deny = oCredential.IsInRole(role.Id);
                if (deny == true)
                {
                    break;
                }
            }
            return deny;
        }

        /// <summary>
        /// Evaluate if a user is granted to performa an action
        /// based on the groups or roles that the user belongs and the list of granted groups or roles
        /// the user can be granted if belongs to one the granted roles or groups or stakeholders
        ///     a - the list of granted groups or roles, ex: if isAdmin is granted for Finance operation
        ///     b - the roles or groups the user belongs ex: if the current user belongs to isAdmin then will be granted
        /// will return yes if the user is granted to perform the current action
        /// </summary>
        /// <param name="authorizationItems">authorization items</param>
        /// <param name="oCredential">Prirenor Engine User Credential</param>
        /// <param name="oPermission">Permission to check</param>
        /// <returns>true if the user is granted</returns>
        protected bool IsPermissionAllowed(
            List<AuthorizationJsonItem> authorizationItems,
            ICredential oCredential, 
            AuthorizationPermissionType oPermission)
        {
            // Mirrors the deny evaluation but collects only Allow rules for the requested
            // permission.
            var allow = false;

            var authorizedUserGroups = new List<AuthorizedUserGroup>();
            var authorizedRoles = new List<AuthorizedRole>();
            var authorizedEntitiesList = new List<Entity>();
            foreach (var item in authorizationItems.Where(s => s.Permissions != null))
            {
                foreach (var permission in item.Permissions)
                {
                    if (permission.Type == oPermission && permission.Status == AuthorizationJsonPermissionStatus.Allow)
                    {
                        if (item.Type == AuthorizationItemType.UserGroup)
                        {
                            authorizedUserGroups.Add(new AuthorizedUserGroup(item.Id.Value));
                        }
                        else if (item.Type == AuthorizationItemType.Role)
                        {
                            authorizedRoles.Add(new AuthorizedRole(item.Id.Value));
                        }
                        else if (item.Type == AuthorizationItemType.Stakeholder)
                        {
                            authorizedEntitiesList.Add(GetStakeHolderEntityFromGuid(item.Id.Value));
                        }
                        else
                        {
                            throw new Exception("Not supported type " + item.Type);
                        }
                    }
                }
            }

            // Check for an empty
            if (authorizedUserGroups.Count == 0 && authorizedRoles.Count == 0 && authorizedEntitiesList.Count == 0)
            {
                allow = true;
                return allow;
            }

            // Evaluate groups
            if (authorizedUserGroups.Count > 0)
            {
                // Evaluate if the user belongs the groups
                allow = BelongsUserToGroup(oCredential.UserId, authorizedUserGroups);
            }

            // Last chance to evaluate roles if the user not belong to any group
            if (!allow && authorizedRoles.Count > 0)
            {
                // Evaluation order is groups, then roles, then stakeholders, stopping at the first
                // membership found.
                allow = BelongsUserToRole(oCredential, authorizedRoles);
            }

            // Last chance to evaluate stakeholders if the user not belong to any group or role
            if (!allow && authorizedEntitiesList.Count > 0)
            {
                allow = BelongsUserToStakeholder(oCredential.UserId, authorizedEntitiesList);
            }

            // No Allowed if it does not belong to any group or role or stakeholder
            return allow;
        }

        /// <summary>
        /// Evaluate if the user belongs to the user groups
        /// </summary>
        /// <param name="idUser">User identifier</param>
        /// <param name="userGroups">User groups</param>
        /// <returns>true or false</returns>
        protected bool BelongsUserToGroup(int idUser, List<AuthorizedUserGroup> userGroups)
        {
            var isUserInGroup = false;

            foreach (var group in userGroups)
            {
                isUserInGroup = BelongsUserToGroup(idUser, group.Id);

                if (isUserInGroup)
                {
                    // no more navigation needed
                    break;
                }
            }
            return isUserInGroup;
        }

        /// <summary>
        /// Evaluate if the user belongs to a specific group
        /// </summary>
        /// <param name="idUser">User identifier</param>
        /// <param name="userGroupId">User group identifier</param>
        /// <returns>true or false</returns>
        protected bool BelongsUserToGroup(int idUser, Guid userGroupId)
        {            
            // Resolved through the global service locator on every call, not injected.
            var userGroupManager = ServiceLocator.GlobalLazyComponentForLegacyCode<IUserGroupManager>.Service as IUserGroupManager;
            return userGroupManager.UserGroupContainsUser(userGroupId, idUser);
        }

        /// <summary>
        /// Evaluate if the user belongs to any of the stakeholders
        /// </summary>
        /// <param name="idUser">User identifier</param>
        /// <param name="stakeholders">Stakeholder entities</param>
        /// <returns>true or false</returns>
        protected bool BelongsUserToStakeholder(int idUser, List<Entity> stakeholders)
        {
            bool isUserInEntity = false;

            foreach (var stakeholder in stakeholders)
            {
                isUserInEntity = BelongsUserToStakeholder(idUser, stakeholder.Name);

                if (isUserInEntity)
                {
                    // no more navigation needed
                    break;
                }
            }

            return isUserInEntity;
        }

        /// <summary>
        /// Evaluate if the user belongs to a stakeholder
        /// </summary>
        /// <param name="idUser">User identifier</param>
        /// <param name="stakeholderEntityName">Stakeholder Entity Name</param>
        /// <returns>true or false</returns>
        protected bool BelongsUserToStakeholder(int idUser, string stakeholderEntityName)
        {
            // Loads all of the user's stakeholder contacts, then filters by entity; no contacts
            // means false without resolving the entity.
            var businessEntitiesUtilFacade = ServiceLocator.GlobalLazyComponentForLegacyCode<IStakeHolderFacade>.Service;
            var contacts = businessEntitiesUtilFacade.GetStakeHolderAssociatedUser(idUser);
            if (!contacts.Any())
            {
                return false;
            }

            // Looks up the entity by name and compares by its id, so two entities sharing a name
            // resolve to whichever GetEntity returns.
            var entity = CEntityManager.GetEntity(stakeholderEntityName);

            return contacts
                .Where(i => i.IdEntity == entity.Id)
                .Select(i => i.IdUser)
                .Count() > 0;
        }

        /// <summary>
        /// Evaluate if the user belongs to a stakeholder
        /// </summary>
        /// <param name="idUser">User identifier</param>
        /// <param name="stakeholderId">Stakeholder ID</param>
        /// <returns>true or false</returns>
        protected bool BelongsUserToStakeholder(int idUser, Guid stakeholderId)
        {
            var businessEntitiesUtilFacade = ServiceLocator.GlobalLazyComponentForLegacyCode<IStakeHolderFacade>.Service;
            var contacts = businessEntitiesUtilFacade.GetStakeHolderAssociatedUser(idUser);
            if (!contacts.Any())
            {
                return false;
            }

            var entity = CEntityManager.GetEntity(stakeholderId);

            // True when any of the user's contacts belongs to this stakeholder entity.
            return contacts
                .Where(i => i.IdEntity == entity.Id)
                .Select(i => i.IdUser)
                .Count() > 0;
        }

        /// <summary>
        /// Get the instance of authorization manager
        /// </summary>
        /// <returns>AuthorizationManager</returns>
        public static AuthorizationConfigurationManager GetAuthorizationConfigurationManager()
        {
            return m_oAuthorizationConfigurationManager;
        }

        /// <summary>
        /// Get the stakeholder entity from its identifier
        /// </summary>
        /// <param name="stakeHolderId">stakeholder identifier</param>
        /// <returns>Entity</returns>
        private static Entity GetStakeHolderEntityFromGuid(Guid stakeHolderId)
        {
            var entityProxy = CEntityManager.GetEntity(stakeHolderId);
            // Builds a light entity holding only the id and the resolved name, which the
            // stakeholder check later looks up again by name.
            return new Entity(stakeHolderId, entityProxy.Name);
        }
    }
}
