/*
 * Deletes a custom folder and replies with a message, done ("1" or "0") and the folder id.
 */
using System;
using System.Collections;
using PrireNor.UI.WFBase;
using Prirenor.UtilCommon.JSON;
using Prirenor.UtilCommon.Logger;
using Prirenor.Util;
using PrireNor.Defs;
using PrireNor.Cache;

namespace PrireNor.UI.AJAX.Action.WorkPortal
{
	/// <summary>
	/// remove custom folder action
	/// </summary>
	public class RemoveCustomFolderAction : WorkPortalAction {
		
		public RemoveCustomFolderAction(CSite context):base(context){}

		override public JSONObject execute(Hashtable htParams )
		{
			JSONObject jsonResponse = new JSONObject();

			// variables used
			string message = "";
			bool done = true;
			int idFolder = -1;
			IBLWorkPortal oBLWorkportal = null;

			// get params
			try{
				// A missing id becomes -1 and is still passed to the delete call.
				idFolder = this.getIntParam(htParams,"idCustomFolder",-1);
				// delete action
				oBLWorkportal = context.oBLWorkPortal;
				// A false result is turned into an exception. A refused delete and a thrown
				// failure then share the same catch and produce the localized error.
				if(!oBLWorkportal.DeleteWPCustomFolder(idFolder)) throw new AJAXActionException("Custom folder " + idFolder + " was not deleted");
			}catch(Exception ex){
				done = false;
				message = CResourceManager.RM.GetString("WPDeleteFolderError");
			}
			finally{
				// The work portal taken from the site is disposed in finally, on success and
				// failure alike.
				if(oBLWorkportal != null){
					oBLWorkportal.Dispose();
					oBLWorkportal = null;
				}
			}

			//Serialize response
			jsonResponse.put("message", message);
			jsonResponse.put("done", (done) ? "1" : "0" );
			jsonResponse.put("id", idFolder );

			return jsonResponse;
		}
	}
}
