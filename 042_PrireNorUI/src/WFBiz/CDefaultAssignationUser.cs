/*
 * Sets, for each workflow class and organization, the default user a process is assigned to.
 * Page_Load fills the category selector with every application and its categories, then binds the
 * organization list. BtnSave_Click reads the class, user and organization ids from the request and
 * stores them through oBLAuthorization; an empty user id clears the assignment.
 * GetDefaultUserAssignedToWfClass writes all current assignments as one delimited string.
 */
using System;
using System.Data;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using PrireNor.UI.WFBase;
using System.Text;

namespace PrireNor.UI.WFBiz
{
	/// <summary>
	/// Summary description for CDefaultAssignationUser.
	/// </summary>
	public class CDefaultAssignationUser : CSite
	{
		protected PrireNor.UI.WFBase.CLabel Clabel1;
		protected PrireNor.UI.WFBase.CLabel Clabel3;
		protected PrireNor.UI.WFBase.CLabel Clabel4;
		protected PrireNor.UI.WFBase.CLabel Clabel5;
		protected PrireNor.UI.WFBase.CButton BtnSave;
		protected PrireNor.UI.WFBase.CButton BtnNewUser;
		protected PrireNor.UI.WFBase.CButton BtnClearUser;
		protected System.Web.UI.WebControls.TextBox hdnBossUserId;
		protected System.Web.UI.WebControls.TextBox hdnOldBossUserId;
		protected System.Web.UI.WebControls.TextBox h_idWFClassUserDefault;
		protected System.Web.UI.WebControls.TextBox h_AdminDefaultAssign;
		protected System.Web.UI.HtmlControls.HtmlGenericControl SpanHeader;
		protected System.Web.UI.WebControls.DropDownList I_ORGANIZATION;

		public CDefaultAssignationUser()
		{

		}

		#region Eventos
		private void Page_Load(object sender, System.EventArgs e)
		{
			this.SpanHeader.InnerHtml = this.GetHeader();

			var selectCategoryControl = (WorkPortal.CSelectCategoryItem)this.FindControl("selectCategoryControl");

			// Each row of this result supplies an idApplication, which is used below to add that
			// application's categories.
			DataSet appDs = oBLApplication.GetApplication(0);
			selectCategoryControl.setApplicationInfo(appDs);

			for (int i = 0; i < appDs.Tables[0].Rows.Count; i++)
			{
				int idApp = Convert.ToInt32(appDs.Tables[0].Rows[i]["idApplication"]);
				selectCategoryControl.addCategoryInfo(oBLApplication.GetCategory(idApp, true), oUser);
			
				// This call sits inside the loop, so the organization list is rebound once per
				// application row and stays unbound when there are no applications.
				GetOrganizations();
			}

			// The client handlers are set only on the first load; control attributes persist in
			// view state across post backs. The clear button blanks txtBossUserName and the hidden
			// boss id.
			if (!IsPostBack)
			{
				this.BtnNewUser.Attributes["onclick"] = string.Format("ShowBAWindowModal('PrireNor',650,400,'GetUser.aspx?UserAdminAction=3&UserProperty={0}', null);return false;",0);
				this.BtnClearUser.Attributes["onclick"] = string.Format("document.forms[0].{0}.value='';document.forms[0].{1}.value='';return false;", "txtBossUserName", this.hdnBossUserId.ID);
				this.BtnSave.Attributes.Add("onclick", "return verifyForm();");
			}
		}

		private void BtnSave_Click(object sender, System.EventArgs e)
		{
			string[] args = this.GetParametersFromRequest();
			// An empty boss id means clear: it is sent as -1, and the clear message replaces the
			// success message.
			bool bClear = string.IsNullOrEmpty(args[1]);
			
			if(bClear)
				args[1] = "-1";

      // int.Parse throws if the class or organization id is missing or not numeric.
      oBLAuthorization.setDefaultAssignationUserToProcess (int.Parse(args[0]),int.Parse(args[1]), int.Parse(args[2]));
			// The hidden ids are emptied, so the next save starts without a leftover user.
			this.hdnBossUserId.Text = "";
			this.hdnOldBossUserId.Text="";

			this.Page.RegisterClientScriptBlock("mensaje","<script>alert('"  + CResourceManager.RM.GetString(bClear ? "CDefaultUserAssign_ClearSucess" : "CDefaultUserAssign_Sucess") + "!') </script>");
		}

		/// <summary>
		/// The Request indexer searches query string, form, cookies and server variables. Slot 0 is
		/// the class, 1 the boss user and 2 the organization, and a missing name leaves its slot
		/// null.
		/// </summary>
		private string[] GetParametersFromRequest()
		{
			string[] sArgs = new string[3];

			if (Request["I_idWFClass"] != null)
				sArgs[0] = Request["I_idWFClass"].ToString();

			if (Request["hdnBossUserId"] != null)
				sArgs[1] = Request["hdnBossUserId"].ToString();

			if (Request["I_ORGANIZATION"] != null)
				sArgs[2] = Request["I_ORGANIZATION"].ToString();

			return sArgs;
		}

		public void GetOrganizations()
		{
			this.I_ORGANIZATION.DataSource = oOrganizationManager.getOrganizations();
			this.I_ORGANIZATION.DataTextField = "Name";
			this.I_ORGANIZATION.DataValueField = "id";
			this.I_ORGANIZATION.DataBind();
		}

		public string GetDefaultUserAssignedToWfClass()
		{
			DataTable dt = oBLAuthorization.getDefaultAssignationUserToAllProcess();
			StringBuilder sb = new StringBuilder();
			
			foreach (DataRow dr in dt.Rows)
			{
				// Each row becomes four comma-separated values followed by @, for example
				// "5,12,X,3@7,9,Y,1@" for two rows; an empty table gives an empty string.
				sb.AppendFormat("{0},{1},{2},{3}@",dr["idWfClass"].ToString(), dr["idUser"].ToString(), dr["fullname"].ToString(), dr["idOrganization"].ToString());
			}

			return sb.ToString();
		}
		#endregion

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			this.InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);
			this.BtnSave.Click += new System.EventHandler(this.BtnSave_Click);
		}
		#endregion
		}
}
