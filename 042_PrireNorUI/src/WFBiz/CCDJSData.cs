using System;
using PrireNor.UI.WFBase;
using System.Text;

namespace PrireNor.UI.WFBiz
{
	/// <summary>
	/// Summary description for CCDJSData.
	/// </summary>
	public class CCDJSData : CSite
	{
		#region Constructors
		public CCDJSData ()
		{
		}
        #endregion

        #region Events
        private void Page_Load(object sender, System.EventArgs e)
		{
			Response.Expires = 86400;
			Response.ContentEncoding = System.Text.Encoding.UTF8;

			RespWrite (oBLEntity.GetCDJSData(A.ReadQFInt("idEntity"),A.ReadQFInt("idParentSurrogateKey"),A.ReadQFString("sFilter"),A.ReadQFString("sDisplayAttrib"),(long)A.ReadQFInt("idScope")));

			PageResponse.End();
		}
		#endregion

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
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
		}
}
