/*
 * Base for work portal handlers that adds integer parameter parsing.
 */
using System;
using System.Collections;
using PrireNor.UI.WFBase;

namespace PrireNor.UI.AJAX.Action.WorkPortal
{
	/// <summary>
	/// base work portal actions
	/// </summary>
	public abstract class WorkPortalAction : AJAXAction {
		
		public WorkPortalAction(CSite context):base(context){
		}

		/// <summary>
		/// returns a parameter int
		/// </summary>
		/// <param name="htParams">collection</param>
		/// <param name="sKey">key</param>
		/// <param name="defaultValue">default value</param>
		/// <returns></returns>
		protected int getIntParam( Hashtable htParams, string sKey, int defaultValue){
			int result = defaultValue;		

			// The default applies only when the key is absent. For example, {"idCase":"12"} gives
			// 12 and a missing key gives defaultValue. A present value that is null or non-numeric
			// throws.
			if(htParams.ContainsKey(sKey) ){		
				result = int.Parse(htParams[sKey].ToString());
			}

			return result;
		}
	}
}
