/*
 * Serves cases-monitor data by turning untyped ArrayList filters into typed int lists and passing
 * them, with the other requests, to a CCasesMonitorQueryDA that is created on first use and reused
 * for the instance's lifetime. Ancestor-path updates run only after the database version check
 * passes.
 */
using System.Collections;
using System.Data;
using System.Linq;
using PrireNor.Defs;
using PrireNor.WFES.Query.DA;
using Prirenor.Injection.ServiceLocator;

namespace PrireNor.WFES.Query
{
    /// <summary>
    /// Summary description for CCasesMonitorQuery.
    /// </summary>
    public class CCasesMonitorQuery
    {
        //DA
        private CCasesMonitorQueryDA m_oCasesMonitorQueryDA;
        /// <summary>
        /// Created on the first access and kept for every later call on this instance.
        /// </summary>
        private CCasesMonitorQueryDA oCasesMonitorQueryDA
        {
            get
            {
                if (m_oCasesMonitorQueryDA == null)
                {
                    m_oCasesMonitorQueryDA = new CCasesMonitorQueryDA();
                }
                return m_oCasesMonitorQueryDA;
            }
        }

		public string GetStringFromArrayList(ArrayList oArrayList)
		{
			string sString = string.Empty;
			// Joins items with commas and no spaces, e.g. 1, 2, 3 gives "1,2,3"; an empty list
			// gives an empty string.
			foreach (object oObject in oArrayList)
			{
				if (sString != string.Empty)
				{
					sString += ",";
				}

				sString += oObject.ToString();
			}

			return sString;
		}

		public DataTable GetCasesMonitorData(ArrayList aArea, ArrayList aLocation, ArrayList aRole, ArrayList aSkill, ArrayList aPosition, int idBossUser)
		{
			// Cast<int> requires each element to be a boxed int; any other type throws
			// InvalidCastException when ToList enumerates. The DA call below takes roles and
			// skills before positions, unlike this method's parameter order.
			var areas = aArea.Cast<int>().ToList();
			var locations = aLocation.Cast<int>().ToList();
			var positions = aPosition.Cast<int>().ToList();
			var roles = aRole.Cast<int>().ToList();
			var skills = aSkill.Cast<int>().ToList();

			return oCasesMonitorQueryDA.GetCasesMonitorData(areas, locations, roles, skills, positions, idBossUser);
			}
				public DataTable GetDetailedData(int iUserId)
				{
					return oCasesMonitorQueryDA.GetDetailedData(iUserId);
				}

        public void UpdateOrganizationAncestorPaths()
        {
            string message;

            // When the version is unsupported, the message filled in by the check becomes the
            // exception text.
            if (CDatabaseVersions.IsDbVersionSupported(out message))
            {
                oCasesMonitorQueryDA.UpdateOrganizationAncestorPaths();
            }
            else
            {
                throw new CDatabaseVersionException(Defs.BaseApplicationException.ENumberError.NO_SUPPORTED_DB_VERSION, message);
            }
        }

		}
}
