/*
 * Page showing the cases in one work-portal folder, with the folder id taken from the "h_WPFolder"
 * request value, -1 when absent. On load, a "CaseToDelete" value removes that case from the folder
 * before the base load runs and queues script to refresh the smart folders. The case list comes
 * from the WPCASES query class.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using PrireNor.WFES.Query;
using PrireNor.WorkPortal.ValueObject;
using PrireNor.Defs;
using PrireNor.UI.WFBiz.WorkPortal;
using PrireNor.Render.CaseList;

namespace PrireNor.UI.WFBiz.WorkPortal
{
    public class WPFolderDetail : CListaDetalle
    {
       
        /// <summary>
        /// Hidden field, emptied in OnPreRender so each render sends it with no value.
        /// </summary>
        protected HtmlInputHidden CaseToDelete;

        private void InitializeComponent()
        {
            
        }

        /// <summary>
        /// Script text the page can emit; empty unless a case was deleted on this request.
        /// </summary>
        protected string AdditionalJavaScript = String.Empty;
        public WPFolderDetail()
          
        {
        }

        protected int FolderId
        {
            get
            {
                return this.A.ReadQFInt("h_WPFolder", -1);
            }
        }

        /// <summary>
        /// Empty when no folder is given; otherwise the folder's name, HTML-encoded for direct
        /// output.
        /// </summary>
        public string FolderName
        {
            get
            {
                string strValue = string.Empty;
                int idFolder = this.FolderId;
                if (idFolder != -1)
                {
                    strValue = HttpUtility.HtmlEncode(((PrireNor.WorkPortal.ValueObject.WPFolderTO)this.oBLWorkPortal.GetWPFolderInfo(idFolder)).getName());
                }

                return strValue;
            }
        }

        /// <summary>
        /// Link to configure the folder, passing the folder id as idWPQuery; empty without a
        /// folder.
        /// </summary>
        public string FolderLink
        {
            get
            {
                string strValue = string.Empty;
                int idFolder = this.A.ReadQFInt("h_WPFolder", -1);
                if (idFolder != -1)
                {   
                    strValue = "../WorkPortal/ConfigureCustomFolder.aspx?idWPQuery=" + idFolder.ToString();
                }

                return strValue;
            }
        }

        protected override void OnPreRender(EventArgs e)
        {
            this.CaseToDelete.Value = string.Empty;
            base.OnPreRender(e);
        }

        protected override void Page_Load(object sender, System.EventArgs e)
        {
            // -1 means no case was sent; the deletion uses FolderId, which can itself be -1.
            if (this.A.ReadQFInt("CaseToDelete", -1) != -1)
            {
                this.oBLWorkPortal.DeleteWPFolderCase(this.FolderId, this.A.ReadQFInt("CaseToDelete", -1));
                this.AdditionalJavaScript = "RefreshSmartFolders();";
            }

            base.Page_Load(sender, e);
         }

        /// <summary>
        /// Function that returns an instance of CCaseList.
        /// </summary>
        public override ICaseList GetCaseListInstance()
        {             
            return CCaseListFactory.getCaseListFactory().getCaseList(EQueryClass.WPCASES, this);
        }
    }
}
