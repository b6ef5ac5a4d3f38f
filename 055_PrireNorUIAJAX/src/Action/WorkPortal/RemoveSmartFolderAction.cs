/*
 * Deletes a user's smart folder. execute reads the ids, delegates to the static
 * DeleteWPSmartFolder, disposes the site's work portal, and serializes the outcome with the static
 * Serialize. Both helpers can also be called without an action instance.
 */
using System;
using System.Collections;
using PrireNor.UI.WFBase;
using Prirenor.UtilCommon.JSON;
using Prirenor.UtilCommon.Logger;
using PrireNor.Defs;
using PrireNor.Cache;

namespace PrireNor.UI.AJAX.Action.WorkPortal
{
	/// <summary>
	/// remove smart folder action
	/// </summary>
	public class RemoveSmartFolderAction : WorkPortalAction {
		
		public RemoveSmartFolderAction(CSite context):base(context){
		}

		override public JSONObject execute(Hashtable htParams )
		{
			string message = "";

			IBLWorkPortal oBLWorkportal = null;

			// These parses run outside any try, so a non-numeric id propagates to the caller.
			// Missing ids become -1.
			int idSmartFolder = this.getIntParam(htParams,"idSmartFolder", -1);
			int idUser = this.getIntParam(htParams,"idUser", -1);

			oBLWorkportal = context.oBLWorkPortal;
			var done = DeleteWPSmartFolder(idSmartFolder, idUser, oBLWorkportal, out message);

			if(oBLWorkportal != null){
				oBLWorkportal.Dispose();
				oBLWorkportal = null;
			}

			return Serialize(idSmartFolder, done, message);
		}

		public static bool DeleteWPSmartFolder(int idSmartFolder, int idUser, IBLWorkPortal oBLWorkPortal, out string message)
		{
			try
			{
				// A false result is raised as an exception so that it shares the error path. A
				// null work portal also lands in the catch as a NullReferenceException.
				if (!oBLWorkPortal.DeleteWPSmartFolder(idSmartFolder, idUser)) throw new AJAXActionException("Smart folder " + idSmartFolder + " was not deleted");

				// Remove cached object to ensure downloading updated folders
				PrireNor.Cache.CCacheManager.GlobalCache.Remove("WKPLSF", idUser.ToString());					

				// Reached only after a successful delete. The cache removal under WKPLSF for this
				// user id is therefore skipped when deletion fails.
				message = string.Empty;
				return true;
			}
			catch (Exception)
			{
				message = CResourceManager.RM.GetString("WPDeleteFolderError");
				return false;
			}
		}

		public static JSONObject Serialize(int idSmartFolder, bool done, string message)
		{
			JSONObject jsonResponse = new JSONObject();

			//Serialize response
			jsonResponse.put("message", message);
			jsonResponse.put("done", done ? "1" : "0");
			jsonResponse.put("id", idSmartFolder);

			return jsonResponse;
		}
	}
}
