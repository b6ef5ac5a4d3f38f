/*
 * Runs start-up work that refreshes organization ancestor paths through a cases-monitor query
 * object created on first use.
 */
using System.Resources;
using System.Web;
using PrireNor.Defs.BL;
using PrireNor.Defs;
using PrireNor.UI.Log;
using Prirenor.Persistence;

namespace PrireNor.UI.Util
{
	public class CApplicationHelper
	{
		protected IBLCasesMonitorQuery m_oBLCasesMonitorQuery;

		/// <summary>
		/// Handles the oBLCasesMonitorQuery
		///</summary>
		protected virtual IBLCasesMonitorQuery oBLCasesMonitorQuery
		{
			get
			{
				// Subclasses can override this virtual property to supply another implementation.
				if (m_oBLCasesMonitorQuery == null)
					m_oBLCasesMonitorQuery = new PrireNor.BL.CBLCasesMonitor ();

				return m_oBLCasesMonitorQuery;
			}
		}

		public CApplicationHelper ()
        {

        }

		public void ApplicationStart()
		{
			// Updating organization ancestor paths.
			try 
			{
				// A CDatabaseVersionException is swallowed and start-up continues; any other
				// exception reaches the caller.
				oBLCasesMonitorQuery.UpdateOrganizationAncestorPaths();
			}  catch (CDatabaseVersionException) {}
		}
	}
}
