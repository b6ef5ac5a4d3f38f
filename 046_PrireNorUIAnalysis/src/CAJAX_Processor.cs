/*
 * Page class that hooks Page_Load in OnInit and overrides Render to branch on the "sender"
 * query-string value. Render does not call base.Render, so the page's own control markup is not
 * written by this class.
 */
using System;

using PrireNor.Defs;
using PrireNor.Authentication;

using PrireNor.UI.WFBiz;
using PrireNor.UI.WFBase;


using PrireNor.WFES.Query;
using PrireNor.WFES.Query.Facade;
using PrireNor.WFES.Query.Processor;
using PrireNor.Render.CaseList;
using System.Web.UI;

namespace PrireNor.UI.Analysis{
	/// <summary>
	/// Page code behind for XML render page
	/// </summary>
	public class CAJAX_Processor : PrireNor.UI.WFBiz.CSite{
		#region Web Form Designer generated code


		protected override void OnInit(EventArgs e)
		{
			InitializeComponent();
			base.OnInit(e);
		}

		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);
		}

		#endregion
		
		private void Page_Load(object sender, System.EventArgs e)
		{
		}

      protected override void Render(HtmlTextWriter writer)
      {
         // The comparison is exact and case-sensitive. A request without a sender parameter yields
         // null and matches none of the branches.
         if (Request.QueryString["sender"] == "DynaTreeView")
         {
         }
         else if (Request.QueryString["sender"] == "KpiContext")
         {
         }
         else if (Request.QueryString["sender"] == "KpiCard")
         {
         }
         else if (Request.QueryString["sender"] == "EditSemaphore")
         {
         }
      }
	}
}
