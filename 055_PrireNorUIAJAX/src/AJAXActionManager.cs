/*
 * Pairs an AJAXActionFactory with one site, so callers can fetch or run an action by its numeric
 * id alone.
 */
using System.Collections;
using Prirenor.UtilCommon.JSON;
using PrireNor.UI.WFBase;
using Prirenor.Util;
using Prirenor.UtilCommon.Logger;


namespace PrireNor.UI.AJAX
{
	/// <summary>
	/// Description about AJAXActionManager
	/// </summary>
	public class AJAXActionManager	{
		private AJAXActionFactory factory;
		private CSite context;

		#region Singleton

		private AJAXActionManager(CSite context)
		{
			factory = new AJAXActionFactory();
			this.context = context;
		}
		/// <summary>
		/// Each call builds a new manager with its own factory; no instance is kept or shared.
		/// </summary>
		public static AJAXActionManager GetInstance(CSite context)
		{
			return new AJAXActionManager(context);
		}
		#endregion
		public AJAXAction GetAction( int iAction ){

			return factory.GetAction(iAction, context);
		}		
		/// <summary>
		/// Builds the handler and runs execute in one step. Unknown ids and JSON failures are
		/// rethrown, and any other exception also reaches the caller.
		/// </summary>
		public JSONObject ExecuteAction( int iAction, Hashtable htParams ){
			try{
				return GetAction(iAction).execute(htParams);
			}
			catch( AJAXActionException ex){
				throw ex;
			}
			catch(JSONException jsonEx){
				throw jsonEx;
			}

		}
	}
}
