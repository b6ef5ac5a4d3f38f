/*
 * Page for choosing a month and viewing the users recorded in it. DrawPeriods writes a select of
 * the periods oBLLog returns, and DrawUsersTable draws the user list for the chosen period.
 * btnGetFile_Click sends that period to UsersActivityFile.aspx. Each of these reads the period
 * through GetPeriodFromRequest.
 */
using System;
using System.Collections;
using System.Data;
using System.Threading;
using Prirenor.Metadata;
using PrireNor.Util;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Text;
using PrireNor.UI.WFBase;
using PrireNor.Defs;
using PrireNor.WFES.Query;
using System.Xml.XPath;
using System.Data.SqlClient;
using Prirenor.Diagnostics;


namespace PrireNor.UI.WFBiz
{
	public class CUsersActivity : CSite
	{
		
		protected CButton btnView;
		protected CButton btnGetFile;
		protected System.Web.UI.WebControls.Label LblPeriod;
		protected System.Web.UI.WebControls.Label LblGetFile;
		public CUsersActivity()
		{
			
		}
		#region Web Form Designer generated code
		private void BasePage_Load(object sender, System.EventArgs e)
		{
		}

		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		protected void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.BasePage_Load);
			this.btnView.Click += new System.EventHandler(this.btnView_Click);
			this.btnGetFile.Click +=new EventHandler(btnGetFile_Click);
		}
		#endregion

		protected void btnView_Click(Object sender,EventArgs e){
			
		}

		/// <summary>
		/// No redirect happens when no period was chosen.
		/// </summary>
		protected void btnGetFile_Click(Object sender,EventArgs e){
			string period = GetPeriodFromRequest();
			if(period!=null&&period.Length>0)
				Response.Redirect("UsersActivityFile.aspx?SelectedPeriod="+period);
		}

		public void DrawPeriods(){
			string period = GetPeriodFromRequest();
			H.W("<select name='SelectedPeriod'  STYLE='width: 200px'>");			
			ArrayList list = oBLLog.GetUserCounterPeriods();
			for(int i=0;i<list.Count;i++)
			{
				string periodValue = (string) list[i];
				string periodName = GetPeriodName(periodValue);
				// The option that matches the current period, compared ignoring case, is marked
				// selected, so the choice survives a postback.
				H.W("<option value='" + periodValue + "' "+ ( 0 == string.Compare(period ,periodValue,true) ? " selected" : string.Empty )+">" + periodName + "</option>");
			}
			H.W("</select>");
		}

		public void DrawUsersTable(){
			string period = GetPeriodFromRequest();		
			// Without a period nothing is drawn. Every column except enabled, matched ignoring
			// case, becomes a grid column, and the title joins a resource text with the readable
			// period name.
			if(period!=null&&period.Length>0){
				
				if(period!=null&&period.Length>0){
					DataTable t = oBLLog.GetUserCounterPeriodUsersList(period);
					foreach(DataColumn c in t.Columns){
						string name = c.ColumnName;
						if(0 != String.Compare(name,"enabled",true)){
							GD.AddColumn(new CGridColumn(0, c.ColumnName, name,c));
						}
					}
					GD.EFieldRenderHook+=new PrireNor.Render.Util.CGrid.FieldRenderHook(FieldRenderDetails);
					GD.iSize = 40;
					GD.bDisplayHourInDateTime=true;
					GD.sTitle = CResourceManager.RM.GetString("UsersActivity.EnabledUsers") + GetPeriodName(period);
					GD.Draw(t);
				}
			}
		}
		public void FieldRenderDetails(object sender, CFieldRenderHookArgs e){
			CGridColumn column = e.GridColumn;
		}
		/// <summary>
		/// Turns a year-month value into the year, then "- ", then the current UI culture's month
		/// name; for example, month part 04 gives April in an English culture. A value without
		/// exactly one dash is returned as is, and a non-numeric month throws.
		/// </summary>
		public string GetPeriodName(string sPeriod){
			string[] spl = sPeriod.Split('-');
			if(spl.Length==2){
				int month = Convert.ToInt32(spl[1]);
				return (spl[0] + "- " + Thread.CurrentThread.CurrentUICulture.DateTimeFormat.GetMonthName(month));
			}else{
				return sPeriod;
			}
		}
		/// <summary>
		/// A posted SelectedPeriod wins over one in the query string; the result is an empty string
		/// when neither is present.
		/// </summary>
		public string GetPeriodFromRequest(){
			string period = string.Empty;
			if(Request.Form["SelectedPeriod"]!=null){
				period = Request.Form["SelectedPeriod"].ToString();
			}
			else if(Request.QueryString["SelectedPeriod"]!=null){
				period = Request.QueryString["SelectedPeriod"].ToString();
			}
			return period;
		}
	}
}
