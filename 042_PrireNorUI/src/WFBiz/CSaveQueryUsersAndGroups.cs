using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Text;
using PrireNor.Render.CaseList;
using PrireNor.Defs;
using PrireNor.WFES.Query;
using Prirenor.UtilCommon;
using System.Collections.Generic;
using PrireNor.UI.WFBase;
using Prirenor.Metadata;
using Prirenor.Interfaces.MetadataManager;
using Prirenor.Metadata.Interfaces;
using Prirenor.Injection;
using ServiceLocator = Prirenor.Injection.ServiceLocator;
using Prirenor.Metadata.Organization;
using Prirenor.Diagnostics;

namespace PrireNor.UI.WFBiz
{
	/// <summary>
	/// Page that lists the user groups for saved queries.
	/// </summary>
	public class CSaveQueryUsersAndGroups : CSite
	{
		public CSaveQueryUsersAndGroups()
		{
		
		}
		
		protected virtual void Page_Load(object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// Builds the option elements for all user groups, using each group's metadata Id as the
		/// value; the display name is HTML-encoded.
		/// </summary>
		public string GetGroups()
		{
			List<UserGroup> userGroupList = ServiceLocator.GlobalLazyComponentForLegacyCode<IMetadataManager>.Service.GetAll<UserGroup>( LoadType.FullLoad);
			StringBuilder sbOptions = new StringBuilder();

			foreach (UserGroup group in userGroupList)
			{
				string displayText = HttpUtility.HtmlEncode(group.DisplayName);

				sbOptions.AppendFormat("<option value=\"{0}\">", ((MetadataObjectAdapter)group).Id);
				sbOptions.Append(displayText);
				sbOptions.Append("</option>");
			}

			return sbOptions.ToString();
		}


		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
				this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
