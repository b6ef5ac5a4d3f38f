/*
 * Declares the source of per-user authorization data. The user methods take a dictionary of
 * UserAuthorizationInfo keyed by int and return one of the same shape, so their calls can be
 * chained to fill in roles, stakeholders, organization and groups. The list methods return
 * AuthorizationInfo entries, the type whose GuidAuthorization values UserAuthorizationReport
 * matches against.
 */
using PrireNor.Authorization.Model;
using Prirenor.Metadata.Organization;
using System;
using System.Collections.Generic;

namespace PrireNor.Authorization.Managers
{
    /// <summary>
    /// Provides the users and their roles, groups and stakeholders.
    /// </summary>
    public interface IUserAuthorizationData
    {
        Dictionary<int, UserAuthorizationInfo> GetUsersAndRolesFromDataBase(Dictionary<int, UserAuthorizationInfo> users, bool enabledUsers = true);

        Dictionary<int, UserAuthorizationInfo> GetUsersStakeholdersFromDataBase(Dictionary<int, UserAuthorizationInfo> users, bool enabledUsers = true);

        Dictionary<int, UserAuthorizationInfo> GetAllUsersOrganizationFromDataBase(Dictionary<int, UserAuthorizationInfo> users, bool enabledUsers = true);

        /// <summary>
        /// Unlike the other user methods, this one takes the groups from a dictionary the caller
        /// supplies, keyed by nullable Guid, and has no enabledUsers flag.
        /// </summary>
        Dictionary<int, UserAuthorizationInfo> GetUsersGroupsFromCatalog(Dictionary<int, UserAuthorizationInfo> users, Dictionary<Guid?, UserGroup> userGroups);

        List<AuthorizationInfo> GetAllRolesFromDatabase();

        List<AuthorizationInfo> GetAllStakeholdersFromDatabase();

        List<AuthorizationInfo> GetAllGroups(Dictionary<Guid?, UserGroup> userGroups);

        List<T> GetAllConfiguration<T>() where T : Prirenor.Interfaces.MetadataManager.MetadataObjectAdapter;
    }
}
