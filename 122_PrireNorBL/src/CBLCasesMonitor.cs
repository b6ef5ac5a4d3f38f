using System;
using System.Collections;
using System.Data;
using Prirenor.DA.Defs;
using PrireNor.Defs.BL;

namespace PrireNor.BL
{
    /// <summary>
    /// Business-logic facade of the cases monitor queries (042's cases monitor, 072's user handler).
    /// Members whose work is not known from the tree throw NotImplementedException (see the
    /// part's notes).
    /// </summary>
    public class CBLCasesMonitor : IBLCasesMonitorQuery
    {
        public DataTable GetCasesMonitorData(ArrayList aArea, ArrayList aLocation, ArrayList aRole, ArrayList aSkill, ArrayList aPosition, int idBossUser)
        {
            throw new NotImplementedException();
        }

        public DataTable GetDetailedData(int iUserId)
        {
            throw new NotImplementedException();
        }

        public void UpdateOrganizationAncestorPaths()
        {
            throw new NotImplementedException();
        }

        public void Dispose()
        {
        }
    }
}
