using System.Collections;

namespace PrireNor.Util.CHelperService
{
    /// <summary>
    /// Helper class to access current dataservice
    /// </summary>
    /// <remarks>
    /// This class is a facade to provide backwards compatibility
    /// </remarks>
    public static class DataServiceFacade
    {
        /// <summary>
        /// Obtiene los usuarios en una posición por medio del nombre de la posición
        /// </summary>
        /// <param name="positionName">Nombre de la posición</param>
        /// <param name="filerDisabled">Filtrar usuarios desahabilitados</param>
        /// <returns>Cl usuarios en la posición</returns>
        public static ArrayList GetUsersForPosition(string positionName, bool filerDisabled)
        {
            // Each method forwards unchanged to the default entity data service and returns its
            // ArrayList.
            return PrireNor.EntityManager.DA.CentityDAService.DefaultCEntityDAService.GetUsersForPosition(positionName, filerDisabled);
        }

        /// <summary>
        /// Gets users on specific organization for specific position
        /// </summary>
        /// <param name="organizationId">Organization</param>
        /// <param name="positionName">Position name</param>
        /// <param name="filerDisabled">Filter Disabled user</param>
        /// <returns>users in position</returns>
        public static ArrayList GetUsersForPosition(int organizationId, string positionName, bool filerDisabled)
        {
            return PrireNor.EntityManager.DA.CentityDAService.DefaultCEntityDAService.GetUsersForPosition(organizationId, positionName, filerDisabled);
        }


        /// <summary>
        /// Gets users for specific role
        /// </summary>
        /// <param name="roleName">Role name</param>
        /// <param name="filerDisabled">Filter Disabled user</param>
        /// <returns>users in role</returns>
        public static ArrayList GetUsersForRole(string roleName, bool filerDisabled)
        {
            return PrireNor.EntityManager.DA.CentityDAService.DefaultCEntityDAService.GetUsersForRole(roleName, filerDisabled);
        }


        /// <summary>
        /// Gets users for specific skill
        /// </summary>
        /// <param name="skillName">Skill name</param>
        /// <param name="filerDisabled">Filter Disabled user</param>
        /// <returns>users with skill</returns>
        public static ArrayList GetUsersForSkill(string skillName, bool filerDisabled)
        {
            return PrireNor.EntityManager.DA.CentityDAService.DefaultCEntityDAService.GetUsersForSkill(skillName, filerDisabled);
        }
    }
}
