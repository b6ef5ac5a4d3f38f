using PrireNor.Web.Interfaces.AdhocProcesses.Model;
using Prirenor.Metadata.Organization;
using PrireNor.Defs;
using System;
using System.Collections.Generic;

namespace PrireNor.Web.Interfaces.AdhocProcesses
{
    /// <summary>
    /// Manages live process user groups, addressed by GUID, and their membership.
    /// </summary>
    public interface ILiveProcessUserGroupService
    {
        /// <summary>
        /// Creates the specified group.
        /// </summary>
        /// <param name="group">The group.</param>
        /// <returns></returns>
        Guid Create(AdhocUserGroupVO group);

        /// <summary>
        /// Updates the specified group.
        /// </summary>
        /// <param name="group">The group.</param>
        void Update(AdhocUserGroupVO group);


        /// <summary>
        /// Deletes the specified group.
        /// </summary>
        /// <param name="groupId">The group identifier.</param>
        void Delete(Guid groupId);

        /// <summary>
        /// Finds the group that matches the specified filter.
        /// </summary>
        /// <param name="filter">The filter.</param>
        /// <returns></returns>
        UserGroup FindBy(Func<UserGroup, Boolean> filter);

        /// <summary>
        /// Gets all.
        /// </summary>
        /// <returns></returns>
        IList<UserGroup> GetAll();

        /// <summary>
        /// Gets the users identifier.
        /// </summary>
        /// <param name="groupId">The group identifier.</param>
        /// <returns></returns>
        List<int> GetUsersId(Guid groupId);

        /// <summary>
        /// Adds the user to group.
        /// </summary>
        /// <param name="groupId">The group identifier.</param>
        /// <param name="userId">The user identifier.</param>
        /// <param name="credential">The credential.</param>
        void AddUserToGroup(System.Guid groupId, int userId, ICredential credential);

        /// <summary>
        /// Removes the user from group.
        /// </summary>
        /// <param name="groupId">The group identifier.</param>
        /// <param name="userId">The user identifier.</param>
        /// <param name="credential">The credential.</param>
        void RemoveUserFromGroup(System.Guid groupId, int userId, ICredential credential);
        /// <summary>
        /// Returns the group's users; pictures are loaded only when requested, which keeps the
        /// result smaller.
        /// </summary>
        List<UserInfoGuidVO> GetLiveProcessUsersByUserGroup(Guid groupId, bool includeUserPicture);
    }
}
