/*
 * Ends the current user session by calling the authentication service's LogOut with the current
 * HTTP context and a user-initiated source.
 */
using System;
using System.Collections;
using PrireNor.UI.WFBase;
using Prirenor.UtilCommon.JSON;
using Prirenor.UtilCommon.Logger;
using Prirenor.Util;
using System.Web;
using Prirenor.Injection;
using ServiceLocator = Prirenor.Injection.ServiceLocator;
using PrireNor.Authentication.Service;
using PrireNor.Authentication.Model;

namespace PrireNor.UI.AJAX.Action.WorkPortal
{
	/// <summary>
	/// close user session action
	/// </summary>
	public class ClosePrireNorSessionAction : WorkPortalAction {
		
		public ClosePrireNorSessionAction(CSite context):base(context){
		}

		public override JSONObject execute(Hashtable htParams)
		{
			// Any logout failure is swallowed, and null is always returned, so the caller never
			// receives a JSON body.
			try
			{
				//do session cleanup
				var authenticationService = ServiceLocator.GlobalLazyComponentForLegacyCode<IAuthenticationService>.Service;
				authenticationService.LogOut(context.CurrentHttpContext, SourceLogout.User, "");
			}catch(Exception ex){

			}

			return null;
		}
	}
}
