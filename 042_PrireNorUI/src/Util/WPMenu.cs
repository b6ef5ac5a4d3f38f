/*
 * Builds the HTML for the top menus: a hidden iframe, a cases menu whose three items need no
 * authorization, and an admin menu that is emitted only when the credential can access the Admin
 * page. CreateMenu wraps the items a credential may see in a hidden, absolutely positioned DIV and
 * table. WPMenuItem renders each item as a table row with a localised caption. Each admin item
 * carries its own AuthorizationPages value, so the admin menu lists only the permitted entries and
 * is an empty string when none are permitted.
 */
using System;
using PrireNor.Defs;
using PrireNor.Authentication;
using PrireNor.Render.Util;
using Prirenor.Metadata;
using Prirenor.MD.BusinessEntities.Security;
using System.Text;

namespace PrireNor.UI.Util
{
	public class WPMenu
	{
		private IBLAuthorization oBLAuthorization;
		private CCredential oCredential;
		private string sApplicationPath = string.Empty;
		
		/// <param name="sApplicationPath"></param>
		/// <param name="oBLAuthorization"></param>
		/// <param name="oCredential"></param>
		public WPMenu(string sApplicationPath, IBLAuthorization oBLAuthorization, CCredential oCredential)
		{
			this.sApplicationPath = sApplicationPath;
			this.oBLAuthorization = oBLAuthorization;
			this.oCredential = oCredential;
		}

		/// <returns></returns>
		public string GetWPMenu()
		{
			StringBuilder sOutput = new StringBuilder();

			sOutput.Append("<iframe  id=\"MenuIFrame\" src=\"\" scrolling=\"no\" frameborder=\"0\" style=\"position:absolute; top:0px; left:0px; display:none;\"></iframe>\n");
			
			// Cases Menu
			WPMenuItem[] oCasesItems = { new WPMenuItem( sApplicationPath + "/App/Radicar/application.aspx", "Menu_NewCase", AuthorizationPages.None, this.sApplicationPath),
										   new WPMenuItem(sApplicationPath + "/App/ListaDetalle/listaitems.aspx?I_processState=Running", "Menu_Pending", AuthorizationPages.None, this.sApplicationPath),
										   new WPMenuItem(sApplicationPath + "/App/ListaDetalle/listaitems.aspx?I_ProcessState=Completed", "Menu_Closed", AuthorizationPages.None, this.sApplicationPath)};
			// The cases menu uses a fixed width of 140 and height of 61; the admin menu passes a
			// height of "0" to get a computed height instead.
			sOutput.Append(CreateMenu("MenuCases", "140", "61", oCasesItems));
			
			// Admin Menu
			if (oBLAuthorization.HasAccessToPage(this.oCredential, AuthorizationPages.Admin))
			{
				WPMenuItem[] oAdminItems = { new WPMenuItem(sApplicationPath + "/App/Admin/ListUsers.aspx", "Users", AuthorizationPages.Users, this.sApplicationPath), 
											 new WPMenuItem(sApplicationPath + "/App/Admin/Stakeholder.aspx", "Stakeholders", AuthorizationPages.Stakeholders, this.sApplicationPath),
											 new WPMenuItem(sApplicationPath + "/App/Admin/Entity.aspx", "Entities", AuthorizationPages.Entities, this.sApplicationPath),
											 new WPMenuItem(sApplicationPath + "/App/Admin/CaseSearch.aspx", "Cases", AuthorizationPages.Cases, this.sApplicationPath),
											 new WPMenuItem(sApplicationPath + "/App/Admin/AlarmsAdmin.aspx", "Alarms", AuthorizationPages.AlarmAdmin, this.sApplicationPath),
											 new WPMenuItem(sApplicationPath + "/App/Admin/Encrypt.aspx", "Password Encryption", AuthorizationPages.EncryptionAdmin, this.sApplicationPath),
                                             new WPMenuItem(sApplicationPath + "/App/Admin/AsynchDisabledWorkitems.aspx", "AsynchDisabledWorkitems_Header", AuthorizationPages.AsynchronousWorkitemRetries, this.sApplicationPath),
											 new WPMenuItem(sApplicationPath + "/App/Admin/CasesMonitor.aspx", "Cases Monitor", AuthorizationPages.CasesMonitor, this.sApplicationPath),
											 new WPMenuItem(sApplicationPath + "/App/MobileUpdates/default.aspx", "Mobile Updates", AuthorizationPages.MobileUpdatesAdmin, this.sApplicationPath)};
				sOutput.Append(CreateMenu("MenuAdmin", "250", "0", oAdminItems));
			}
			
			return sOutput.ToString();	
		}

		
		/// <param name="sMenuId"></param>
		/// <param name="sWidth"></param>
		/// <param name="sHeight"></param>
		/// <param name="oItems"></param>
		/// <returns></returns>
		protected string CreateMenu(string sMenuId, string sWidth, string sHeight, WPMenuItem[] oItems)
		{
			StringBuilder sHtml = new StringBuilder();

			// Without a credential nothing is built, and the empty builder yields an empty string.
			if( oCredential != null )
			{
				// A height of "0" writes the placeholder BAHEIGHT, which is replaced after the
				// loop once the number of permitted items is known.
				sHtml.AppendFormat("<DIV id=\"{0}\" style=\"position:absolute;display:none;width:{1};height:{2};padding:0;overflow:visible;z-index:99\" class=\"BAMenuContainer\" >\n",
									sMenuId, sWidth, (sHeight=="0"? "BAHEIGHT" : sHeight));

				sHtml.Append("<TABLE class=\"BATBSubmenu\" cellspacing=\"0\" cellpadding=\"0\" width=\"100%\">\n");

				bool bMenuHasData = false;
				double nHeight = 0;

				for(int i=0; i<oItems.Length; i++)
				{
					// Items tagged None skip the authorization call; every other item needs
					// HasAccessToPage to return true for this credential.
					if( oItems[i].oAuthorizationNeeded == AuthorizationPages.None || oBLAuthorization.HasAccessToPage(oCredential, oItems[i].oAuthorizationNeeded) )
					{
						// Each permitted item adds 20.8 to the height, before its HTML is checked.
						nHeight = nHeight + 20.8;
						string sResult = oItems[i].GetHTML();
						// WPMenuItem.GetHTML always returns at least a table row, so bMenuHasData
						// stays false only when no item passes authorization.
						if (sResult.Length > 0)
						{
							bMenuHasData = true;
							sHtml.Append(sResult);
						}

					}
				}

				sHtml.Append("</TABLE>\n");
				sHtml.Append("</DIV>\n");
				
				// A menu with no permitted items returns nothing at all rather than an empty DIV.
				if (!bMenuHasData)
					return string.Empty;
				
				// The height is rounded down: three permitted items give 62.4, which is written as
				// 62. With a fixed height the placeholder is absent and Replace changes nothing.
				sHtml.Replace("BAHEIGHT", Math.Floor(nHeight).ToString());
			}
			return sHtml.ToString();
		}
	}

	public class WPMenuItem
	{
		/// <summary>
		/// Public so that CreateMenu can read it when filtering items.
		/// </summary>
		public  AuthorizationPages oAuthorizationNeeded = AuthorizationPages.None;
		private string sHRef = string.Empty;
		private string sText = string.Empty;
		private string sApplicationPath = String.Empty;

		/// <param name="sHRef"></param>
		/// <param name="sTextId"></param>
		/// <param name="oAuthorizationNeeded"></param>
		/// <param name="sApplicationPath"></param>
		public WPMenuItem( string sHRef, string sTextId, AuthorizationPages oAuthorizationNeeded, string sApplicationPath)
		{
			this.sHRef = sHRef;
			// The caption is looked up once, at construction, with sTextId as the resource key.
			this.sText = CResourceManager.RM.GetString(sTextId);
			this.oAuthorizationNeeded = oAuthorizationNeeded;
			this.sApplicationPath = sApplicationPath;
		}

		/// <returns></returns>
		public string GetHTML()
		{
			StringBuilder sHtml = new StringBuilder();

			sHtml.Append("<TR>\n");
			// The icon path starts at the application root: an sApplicationPath of "/app" gives
			// "/app/img/WPMenu/iconarr.gif".
			sHtml.AppendFormat("\t<TD nowrap class=\"BATBSubmenuItem\"><A class=\"BATBSubmenuItem\" href=\"{0}\" ><IMG  src=\"{1}/img/WPMenu/iconarr.gif\" style=\"WIDTH: 16px;height:16\" align=\"absMiddle\" ><SPAN>{2}</SPAN></A>",sHRef, sApplicationPath, sText);
			sHtml.Append("\t</TD>\n");
			sHtml.Append("</TR>\n");
			return sHtml.ToString();	
		}
	}
}
