/*
 * A handler whose execute always returns null, so a caller gets no JSON object from it.
 */
using System;
using System.Collections;
using System.Web;
using Prirenor.UtilCommon.JSON;
using Prirenor.UtilCommon.Logger;
using PrireNor.UI.WFBase;

namespace PrireNor.UI.AJAX.Action
{
	
	public class Action1 : AJAXAction {
		
		public Action1(CSite context):base(context){
		}
		
		override public JSONObject execute(Hashtable htParams )
		{
			JSONObject jsonResponse = null;
			
			return jsonResponse;
		}
		
	}
}
