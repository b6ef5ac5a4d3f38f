/*
 * Page for creating or renaming a custom work portal folder. On first load it stores the folder id
 * and parent id from the request in hidden fields and shows an existing folder's name. On every
 * load it strips characters from the name and, when h_Button is btnSave, saves the folder. A
 * hidden folder id of -1 means a new folder under the stored parent. After a save the field holds
 * the saved id, and AditionalJavacriptCode asks the client to refresh the custom folders.
 */
#region Using

using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using PrireNor.WorkPortal.ValueObject;

#endregion

namespace PrireNor.UI.WFBiz.WorkPortal
{
    public class CWPConfigureCustomFolter : CSite
    {
        protected TextBox txtName;
        protected HtmlInputHidden h_IdWPFolder;
        protected HtmlInputHidden h_IdWPParentFolder;

        protected string AditionalJavacriptCode = string.Empty;

        private void Page_Load(object sender, System.EventArgs e)
        {

            // Removes #, &, double quotes and single quotes from the name on every load, before
            // any save runs; the onblur handler calls RemoveSpecialCharacters on the client.
            txtName.Text = txtName.Text.Replace("#", "");
            txtName.Text = txtName.Text.Replace("&", "");
            txtName.Text = txtName.Text.Replace("\"", "");
            txtName.Text = txtName.Text.Replace("'", "");

            txtName.Attributes.Add("onblur", "RemoveSpecialCharacters()");

            if (!IsPostBack)
            {
                LoadData();
            }

            ProcessButtons();
        }

        protected void LoadData()
        {
            int queryId = A.ReadQFInt("idWPQuery", -1);
            int queryIdParent = A.ReadQFInt("idWPParentQuery", -1);

            this.h_IdWPFolder.Value = queryId.ToString();
            this.h_IdWPParentFolder.Value = queryIdParent.ToString();

            // Only an existing folder has a name to load; -1 leaves the box empty.
            if (queryId != -1)
            {
                WPFolderTO oQueryTO = (WPFolderTO)oBLWorkPortal.GetWPFolderInfo(queryId);
                this.txtName.Text = oQueryTO.getName();
            }

        }

        private void ProcessButtons()
        {
            // Runs on first load and on postback alike, so a save happens whenever h_Button is
            // btnSave.
            switch (A.ReadQFString("h_Button", string.Empty))
            {
                case "btnSave":
                    SaveWPFolder();
                    break;
                default:
                    break;
            }
        }

        protected void SaveWPFolder()
        {
            WPFolderTO oQueryTO = null;
            oQueryTO = this.GetWPFolder();
            oQueryTO.setName(txtName.Text);
            oQueryTO.setIdUser(oUser.idUser);
            oBLWorkPortal.SaveWPFolder(oQueryTO);
            // Storing the saved id makes a later save load this folder through GetWPFolder instead
            // of creating another.
            h_IdWPFolder.Value = oQueryTO.getId().ToString();
            this.AditionalJavacriptCode = "RefreshCustomFolders()";
        }

        protected WPFolderTO GetWPFolder()
        {
            WPFolderTO oQueryTO = null;
            // "-1" builds a new folder under the parent id from the hidden field; any other value
            // loads the stored folder, so its other fields are kept.
            if (h_IdWPFolder.Value == "-1")
            {
                oQueryTO = new WPFolderTO();
                oQueryTO.setIdParent(Convert.ToInt32(this.h_IdWPParentFolder.Value));
            }
            else
            {
                oQueryTO = (WPFolderTO)oBLWorkPortal.GetWPFolderInfo(Convert.ToInt32(h_IdWPFolder.Value));
            }
            return oQueryTO;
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
