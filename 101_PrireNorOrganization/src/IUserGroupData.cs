using System;
using System.Collections.Generic;

namespace PrireNor.Organization
{
    /// <summary>
    /// Here status true means active users and false inactive ones. GetForcedUserList narrows a
    /// given list of user ids by a group GUID.
    /// </summary>
    public interface IUserGroupData
    {

        /// <summary>
        /// Gets the user list on the filtered group
        /// </summary>
        /// <param name="filtersList">Filters list</param>
        /// <param name="status">User status: (1)Active, (0)Inactive</param>
        /// <returns>User list</returns>
        List<int> GetUserList(List<Prirenor.Organization.FilterData> filtersList, bool status);

        /// <summary>
        /// Gets the user list filtered by dynamic group
        /// </summary>
        /// <param name="idUserGroup">User group id</param>
        /// <param name="users">User list</param>
        /// <param name="status">User status: (1)Active, (0)Inactive</param>
        /// <returns>User list</returns>
        List<int> GetForcedUserList(Guid idUserGroup, List<int> users, bool status);
    }
}
