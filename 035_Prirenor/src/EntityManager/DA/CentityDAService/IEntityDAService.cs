/*
 * Defines lookups that return untyped ArrayLists of users for a named role, position or skill,
 * each with a filerDisabled flag.
 */
using System.Collections;

namespace PrireNor.EntityManager.DA.CentityDAService
{
    public interface IEntityDAService
    {
        ArrayList GetUsersForRoleName(string roleName, bool filerDisabled);
        ArrayList GetUsersForPositionName(string positionName, bool filerDisabled);
        ArrayList GetUsersForSkillName(string skillName, bool filerDisabled);
    }
}
