using System;
using System.Collections.Generic;
using Prirenor.Metadata.Organization;

namespace Prirenor.Organization
{
    /// <summary>
    /// Interface that defines the methods for resource user groups
    /// </summary>
    public interface IUserGroupManager
    {
        /// <summary>
        /// Gets the user group.
        /// </summary>
        /// <param name="guid">The guid.</param>
        /// <returns></returns>
        UserGroup GetUserGroup(Guid guid);

        /// <summary>
        /// Gets the users by group id.
        /// </summary>
        /// <param name="userGroupId">The user group id.</param>
        /// <returns></returns>
        List<PrireNor.Organization.CUser> GetUsersByGroupId(Guid userGroupId);


        /// <summary>
        /// Gets a list of users that have to be included acording to the id of the Group
        /// </summary>
        /// <param name="groupId">The group id.</param>
        /// <returns></returns>
        List<int> GetIncludedUsers(Guid groupId);

        /// <summary>
        /// Gets the included users by condition.
        /// </summary>
        /// <param name="groupId">The group id.</param>
        /// <returns></returns>
        List<int> GetIncludedUsersByCondition(Guid groupId);

        /// <summary>
        /// Gets the excluded users.
        /// </summary>
        /// <param name="groupId">The group id.</param>
        /// <returns></returns>
        List<int> GetExcludedUsers(Guid groupId);


        /// <summary>
        /// Check if the given user belongs to the user group
        /// </summary>
        /// <param name="groupId">The unique identifier user group.</param>
        /// <param name="userId">The unique identifier user.</param>
        /// <returns></returns>
        bool UserGroupContainsUser(Guid groupId, int userId);

        /// <summary>
        /// Clears the user group data cache.
        /// </summary>
        void ClearUserGroupDataCache();



        /// <summary>
        /// Returns only the user ids, unlike GetUsersByGroupId, which returns CUser objects.
        /// </summary>
        List<int> GetUsersIdsByGroupId(Guid userGroupId);



        /// <summary>
        /// Checks whether the user with the given id is in the group.
        /// </summary>
        bool ExistUserInGroup(Guid userGroupId, int idUser);

    }
}
