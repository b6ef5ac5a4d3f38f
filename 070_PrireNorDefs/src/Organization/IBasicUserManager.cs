/*
 * Declares user and organization lookups. Each returns an untyped ArrayList, except the
 * authentication lookup, which returns a typed enumerable. Users can be found by domain, by user
 * name with more filters in each overload, or by a position, role, skill, organization or user
 * group Guid. Roles, skills and positions also have per-user overloads. The interface extends
 * IDisposable, so callers should dispose it once they are done.
 */
namespace PrireNor.Defs.Organization
{
    using PrireNor.Defs.DTO;
    using System;
    using System.Collections;
    using System.Collections.Generic;

    /// <summary>
    /// Basic user manager
    /// </summary>
    public interface IBasicUserManager : IDisposable
    {
        /// <summary>
        /// Gets the users.
        /// </summary>
        /// <param name="domain">User domain.</param>
        /// <returns>A list with the users.</returns>
        ArrayList GetUsers(string domain = null);

        /// <summary>
        /// Gets the active users.
        /// </summary>
        /// <param name="domain">User domain.</param>
        /// <returns>A list with the users.</returns>
        ArrayList GetActiveUsers(string domain = null);

        /// <summary>
        /// Each overload adds one more filter to the previous one: first full name, then
        /// organization name, then organization ids.
        /// </summary>
        ArrayList getUsersByUserName(string sDomain, string sUserName);
        ArrayList getUsersByUserName(string sDomain, string sUserName, string sUserFullName);
        ArrayList getUsersByUserName(string sDomain, string sUserName, string sUserFullName, string sOrganizationName);
        ArrayList getUsersByUserName(string sDomain, string sUserName, string sUserFullName, string sOrganizationName, string sOrganizationIds);
        IEnumerable<SimpleUserDataVO> GetEnabledUsersByUserNameForAuth(string sUserName);

        ArrayList getAvailableDomains();
        ArrayList getAllAvailableDomains();

        ArrayList getRoles();
        /// <summary>
        /// Per-user overloads take an int user id, while the GetUsersBy methods take Guids, so the
        /// two kinds of id cannot be swapped.
        /// </summary>
        ArrayList getRoles(int iUserId);

        ArrayList getSkills();
        ArrayList getSkills(int iUserId);

        ArrayList getPositions();
        ArrayList getPositions(int iUserId);

        ArrayList getLocations();

        ArrayList getAreas();

        ArrayList GetUsersByPosition(Guid iPositionId);
        ArrayList GetUsersByRole(Guid iRoleId);
        ArrayList GetUsersBySkill(Guid iSkillId);
        ArrayList GetUsersByOrganization(Guid iOrganizationId);
        ArrayList GetUsersByUserGroup(Guid iUserGroupId);

        ArrayList GetUsersByUserGroupIncludedByCondition(Guid iUserGroupId);
    }
}
