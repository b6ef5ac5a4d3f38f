/*
 * Fills the category selector on load. It gives the control the application data set and the
 * current user. Then, for each row of the first table, it adds the categories fetched by that
 * row's idApplication.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace PrireNor.UI.WFBiz
{
	using PrireNor.UI.WFBiz.WorkPortal;

	/// <summary>
	/// Summary description for CSearch
	/// </summary>
	public class CSearch : CSite
	{
		public CSearch()
		{
		}
		private void Page_Load(object sender, System.EventArgs e)
		{
			CSelectCategoryItem selectCategoryControl =(CSelectCategoryItem) this.FindControl("selectCategoryControl");
			
			DataSet ds = this.oBLApplication.GetApplication(0);
			
			selectCategoryControl.setApplicationInfo(ds,this.oUser);
			
			for(int i=0;i<ds.Tables[0].Rows.Count;i++)
			{
				int idApplication = Convert.ToInt32(ds.Tables[0].Rows[i]["idApplication"]);
				selectCategoryControl.addCategoryInfo(this.oBLApplication.GetCategory(idApplication,true));
			}

		}

		/// <summary>
		/// Page_Load runs only once this method has attached it to Load.
		/// </summary>
		protected void InitializeComponent()
		{
			this.Load += new System.EventHandler(this.Page_Load);

		}
	}
}
