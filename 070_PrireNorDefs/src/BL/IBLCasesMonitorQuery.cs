using System;
using System.Data;
using System.Collections;

using Prirenor.DA.Defs;
namespace PrireNor.Defs.BL
{
    /// <summary>
    /// Interface to define cases monitor logic
    /// </summary>
    public interface IBLCasesMonitorQuery : System.IDisposable
    {

        #region Methods
        /// <summary>		
        /// Get all data corresponding to the cases monitor
        /// </summary>
        /// <param name="aArea">areas ids</param>
        /// <param name="aLocation">locations ids</param>
        /// <param name="aRole">roles ids</param>
        /// <param name="aSkill">skills ids</param>
        /// <param name="aPosition">positions ids</param>
        /// <param name="idBossUser">boss user id</param>
        /// <returns>DataTable</returns>
        DataTable GetCasesMonitorData(ArrayList aArea, ArrayList aLocation, ArrayList aRole, ArrayList aSkill, ArrayList aPosition, int idBossUser);

        /// <summary>
        /// Gets the Cases Monitor detailed information
        /// </summary>
        /// <param name="iUserId">User Id</param>
        DataTable GetDetailedData(int iUserId);

        /// <summary>
        /// Update the organization ancestor path
        /// </summary>
        void UpdateOrganizationAncestorPaths();
        #endregion
    }
}
