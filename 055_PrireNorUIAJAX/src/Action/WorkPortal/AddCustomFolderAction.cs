/*
 * Adds a case to a custom folder. It replies with a localized message, the folder's updated case
 * counter and the folder id.
 */
using System;
using System.Collections;
using PrireNor.UI.WFBase;
using Prirenor.UtilCommon.JSON;
using Prirenor.UtilCommon.Logger;
using PrireNor.WorkPortal.ValueObject;

namespace PrireNor.UI.AJAX.Action.WorkPortal
{
	/// <summary>
	/// add case to custom folder action
	/// </summary>
	public class AddCustomFolderAction : WorkPortalAction {
		
		public AddCustomFolderAction(CSite context):base(context){
		}

		override public JSONObject execute(Hashtable htParams )
		{
			string message = "";
			
			JSONObject jsonResponse = new JSONObject();
			int counter = 0;
			// Status starts as Error, so any path that never reaches the add call reports the
			// generic error message.
			PrireNor.Defs.EAddFolderStatus status = PrireNor.Defs.EAddFolderStatus.Error;
			int idFolder = -1;

			PrireNor.Defs.IBLWorkPortal oBLWorkPortal = null;

			try{
				//get params
				oBLWorkPortal = context.oBLWorkPortal;
				int idCase = this.getIntParam(htParams,"idCase", -1);
				idFolder = this.getIntParam(htParams,"idCustomFolder",-1);
				
				// do action
				if(idCase != -1 && idFolder != -1){
					// Both ids are required, and -1 from getIntParam means missing. The counter is
					// re-read whatever status comes back, so an already-added case still reports
					// the current count.
					status = oBLWorkPortal.AddWPFolderCase(idFolder,idCase);
					counter = ((WPFolderTO)oBLWorkPortal.GetWPFolderInfo(idFolder)).getCasesCounter();
				}
				else{
					status = PrireNor.Defs.EAddFolderStatus.Error;
				}
			}catch(Exception ex){
				// Any failure, including a non-numeric id from getIntParam, becomes Error, and the
				// counter stays 0.
				status = PrireNor.Defs.EAddFolderStatus.Error;				
			}

			// messages
			switch(status){
				// OK leaves the message empty, as does any status not listed below.
				case PrireNor.Defs.EAddFolderStatus.OK:				
					break;
				case PrireNor.Defs.EAddFolderStatus.AlreayAdded:
					message = CResourceManager.RM.GetString("WPAddCaseErrorRepeated");
					break;
				case PrireNor.Defs.EAddFolderStatus.Error:
					message = CResourceManager.RM.GetString("WPAddCaseError");
					break;
				default:
					message = "";
					break;
			}			
			jsonResponse.put("message", message);
			jsonResponse.put("counter", counter);
			jsonResponse.put("id", idFolder);

			return jsonResponse;
		}

	}
}
