using System;
using PrireNor.UI.WFBase;

namespace PrireNor.UI.WFBiz
{
    /// <summary>
    ///		Summary description for ErrorMessage.
    /// </summary>
    public class CErrorMessage : CSite
    {
        #region Web Controls

        protected System.Web.UI.WebControls.Literal litError;
        protected System.Web.UI.WebControls.Label lblTitle;
        protected System.Web.UI.WebControls.Label lblError;

        #endregion

        #region Events
        private void Page_Load(object sender, System.EventArgs e)
        {
        }
        #endregion

        #region Web Form Designer generated code
        protected override void OnInit(EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
            try
            {
                base.OnInit(e);
            }
            catch (PrireNor.Defs.CDatabaseVersionException)
            {
                //No Atrapa la excepcion, pues no interesa
            }
        }

        /// <summary>
        ///		Required method for Designer support - do not modify
        ///		the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            Load += Page_Load;
        }
        #endregion
    }
}
