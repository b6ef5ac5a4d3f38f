/*
 * Looks up users and returns them as a JSON array of id and fullname. Authorization for
 * RenderActions is checked before any parameter is read. The search then runs by domain, username
 * and full name through the basic user manager. When all three are empty, it runs by a
 * comma-separated list of user ids instead.
 */
using System;
using System.Collections;

using PrireNor.UI.WFBase;
using PrireNor.Organization;

using Prirenor.UtilCommon.JSON;
using Prirenor.UtilCommon.Logger;
using PrireNor.WorkPortal.ValueObject;
using Prirenor.Metadata;
using Prirenor.MD.BusinessEntities.Security;

namespace PrireNor.UI.AJAX.Action
{
	/// <summary>
	/// SearchUserAction
	/// </summary>
	public class SearchUserAction : AJAXAction {
		
		public SearchUserAction(CSite context):base(context){
		}
		
		override public JSONObject execute(Hashtable htParams )
		{
			// Represents that the current flow is authorized to ajax requests
			CheckUserAuthorization(AuthorizationPages.RenderActions);

			// variables
			JSONObject jsonResponse = new JSONObject();
			JSONArray arrUsers = new JSONArray();

			// get params
			string domain = htParams["domain"] == null ? "" : htParams["domain"].ToString();
			string username =  htParams["username"] == null ? "" : htParams["username"].ToString();
			string fullname =  htParams["fullname"] == null ? "" : htParams["fullname"].ToString();

			// for custom groups
			string ids = htParams["ids"] == null ? "" : htParams["ids"].ToString();

			// search users
			ArrayList users = new ArrayList();
			// Name criteria take precedence, and ids is read only when all three are empty. If
			// everything is empty, the reply is {"users": []}.
			if(domain.Length > 0 || username.Length > 0 || fullname.Length > 0){
				users =  ((PrireNor.Defs.Organization.IBasicUserManager)context.oUserManager).getUsersByUserName(domain,username,fullname);
			}
			else if (ids.Length > 0){
				char[] del = { ',' }; 
				string[] arrayIds = ids.Split(del);

				// Empty segments are skipped, and ids for which getUser returns null are dropped,
				// so "4,,9," looks up 4 and 9. A non-numeric segment throws FormatException.
				for(int i = 0; i < arrayIds.Length; i++){
					if(arrayIds[i].Length > 0 ){
						int userID = Int32.Parse(arrayIds[i]);
						CUser userTemp = context.oUserManager.getUser(userID);
						if(userTemp != null){
							users.Add(userTemp);
						}
					}
				}
			}


			//Serialize response
			try{
				for(int i = 0; i < users.Count; i++){
					// Every entry must be a CUser, or this cast throws InvalidCastException.
					CUser user = (CUser) users[i];
					
					JSONObject jsonUser = new JSONObject();
					jsonUser.put("id", user.Id);
					jsonUser.put("fullname", user.FullName);

					arrUsers.put(jsonUser);	
				}

				jsonResponse.put("users", arrUsers);
			}
			catch(JSONException jsonEx){
				throw jsonEx;
			}

			return jsonResponse;
		}
	}
}
