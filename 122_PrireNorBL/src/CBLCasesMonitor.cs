using System;
using System.Collections;
using System.Data;
using Prirenor.DA.Defs;
using PrireNor.Defs.BL;
using PrireNor.WFES.Query;

namespace PrireNor.BL
{
    /// <summary>
    /// Business-logic facade of the cases monitor queries (042's cases monitor, 072's user handler):
    /// hands each call on to 096's <see cref="CCasesMonitorQuery"/>.
    /// </summary>
    public class CBLCasesMonitor : IBLCasesMonitorQuery
    {
        private readonly CCasesMonitorQuery _query = new CCasesMonitorQuery();

        public DataTable GetCasesMonitorData(ArrayList aArea, ArrayList aLocation, ArrayList aRole, ArrayList aSkill, ArrayList aPosition, int idBossUser)
        {
            return _query.GetCasesMonitorData(aArea, aLocation, aRole, aSkill, aPosition, idBossUser);
        }

        public DataTable GetDetailedData(int iUserId)
        {
            return _query.GetDetailedData(iUserId);
        }

        public void UpdateOrganizationAncestorPaths()
        {
            _query.UpdateOrganizationAncestorPaths();
        }

        public void Dispose()
        {
        }
    }
}
