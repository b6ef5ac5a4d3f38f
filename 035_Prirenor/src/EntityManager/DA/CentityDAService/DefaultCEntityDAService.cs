using System.Collections;

namespace PrireNor.EntityManager.DA.CentityDAService
{
    /// <summary>
    /// The default entity data service: finds users by role, position or skill through CEntityDA;
    /// the flag asks to leave out disabled users (075's DataServiceFacade forwards here).
    /// </summary>
    public static class DefaultCEntityDAService
    {
        public static ArrayList GetUsersForPosition(string positionName, bool filerDisabled)
        {
            return CEntityDA.getUsersForPosition(positionName, filerDisabled);
        }

        public static ArrayList GetUsersForPosition(int organizationId, string positionName, bool filerDisabled)
        {
            return CEntityDA.getUsersForPosition(positionName, filerDisabled, organizationId);
        }

        public static ArrayList GetUsersForRole(string roleName, bool filerDisabled)
        {
            return CEntityDA.GetUsersForRole(roleName, filerDisabled);
        }

        public static ArrayList GetUsersForSkill(string skillName, bool filerDisabled)
        {
            return CEntityDA.getUsersForSkill(skillName, filerDisabled);
        }
    }
}
