/*
 * A wizard page that collects server, user, password, namespace and category text and checks it
 * before the wizard is allowed to finish. The five string properties read and write the editor
 * controls' Text directly, so callers always see what is currently in the UI. DiagramModel must be
 * set before finish, because its Id is used to build the working folder path. OnValidateFinish
 * runs the base check, rejects an empty server or user, then tries to construct a Site from the
 * entered values; any exception is shown to the user and cancels finish.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Text;
using System.Windows.Forms;

//Vision
using Vision.Forms.Wizard.SequentialWizard;

using PrireNor.PM.UI.Controls.Common;
using PrireNor.PM.BusinessEntities;
using System.IO;
using PrireNor.PM.BusinessLogic.Util;
using DevComponents.DotNetBar;
using WizardMessages = PrireNor.PM.Resources.UI.Controls.Messages;
using UIMessages = PrireNor.PM.Resources.UI.Messages;
using PrireNor.PM.Resources.Wiki;

namespace PrireNor.PM.UI.Controls.Property.Wizards.Wiki.Steps
{
    public class Step3_Authentication : CtrlSequentialWizardPage
    {
        #region Private Properties

        /// <summary>
        /// Assigned only through the DiagramModel property and read in OnValidateFinish for its Id,
        /// so it must be non-null by the time the user finishes.
        /// </summary>
        private DiagramModel _model = null;        
        #endregion

        #region Controls

        private System.ComponentModel.IContainer components = null;
        private Infragistics.Win.Misc.UltraLabel ulServer;
        private Infragistics.Win.UltraWinEditors.UltraTextEditor utePassword;
        private Infragistics.Win.UltraWinEditors.UltraTextEditor uteUser;
        private Infragistics.Win.UltraWinEditors.UltraTextEditor uteServer;
        private Infragistics.Win.Misc.UltraLabel ulPassword;
        private Infragistics.Win.Misc.UltraLabel ulUser;
        private Infragistics.Win.UltraWinEditors.UltraTextEditor uteNamespace;
        private Infragistics.Win.Misc.UltraLabel ulCategory;
        private Infragistics.Win.Misc.UltraLabel ulNamespace;
        private Infragistics.Win.UltraWinEditors.UltraTextEditor uteCategory;

        #endregion
        
        #region Public properties

        /// <summary>
        /// No backing field: the value lives only in the text editor, so setting it before the page
        /// is shown pre-fills the box.
        /// </summary>
        public string Server
        {
            get { return this.uteServer.Text; }
            set { this.uteServer.Text = value; }
        }

        public string User
        {
            get { return this.uteUser.Text; }
            set { this.uteUser.Text = value; }
        }

        public string Password
        {
            get { return this.utePassword.Text; }
            set { this.utePassword.Text = value; }
        }

        public string Namespace
        {
            get { return this.uteNamespace.Text; }
            set { this.uteNamespace.Text = value; }
        }

        public string Category
        {
            get { return this.uteCategory.Text; }
            set { this.uteCategory.Text = value; }
        }

        public DiagramModel DiagramModel
        {
            get
            {
                return _model; 
            }
            set
            {
                _model = value; 
            }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Public constructor
        /// </summary>
        public Step3_Authentication()
        {
            InitializeComponent();            
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Setting e.Cancel to true keeps the wizard from finishing, and each failure path sets it
        /// only after the modal message has been closed.
        /// </summary>
        public override void OnValidateFinish(object sender, CancelEventArgs e)
        {
            base.OnValidateFinish(sender, e);

            // Server is checked before user, so only the first empty field is reported; an empty
            // password, namespace or category is not rejected here.
            if (String.IsNullOrEmpty(this.uteServer.Text))
            {
                FrmMessageBox dialog = new FrmMessageBox(this, WizardMessages.Wizard_ServerEmpty, UIMessages.ApplicationTitle,
                        MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                dialog.ShowDialog();
                e.Cancel = true;
                return;
            }
            else if (String.IsNullOrEmpty(this.uteUser.Text))
            {
                FrmMessageBox dialog = new FrmMessageBox(this, WizardMessages.Wizard_UserEmpty, UIMessages.ApplicationTitle,
                    MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                dialog.ShowDialog();
                e.Cancel = true;
                return;
            }

            try
            {
                // The new Site is not kept; only whether its constructor throws matters. Its
                // folder is TEMP_PATH + "Wiki" + separator + Id, so Id 42 on Windows gives
                // TEMP_PATH followed by "Wiki\42".
                new Site(this.uteServer.Text, this.uteUser.Text, this.utePassword.Text,
                    DiagramModel.TEMP_PATH + "Wiki" + Path.DirectorySeparatorChar + _model.Id.ToString());
            }
            catch(Exception ex)
            {
                // The exception text is shown as is, and finish is cancelled so the user can
                // correct the values and try again.
                FrmMessageBox dialog = new FrmMessageBox(this, ex.Message, "Error",
                    MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                dialog.ShowDialog();
                e.Cancel = true;
            }
        }

        #endregion

        #region Component Designer generated code

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Layout and texts come from the resource file; the password editor masks its input with
        /// '*'.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Step3_Authentication));
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
            this.ulServer = new Infragistics.Win.Misc.UltraLabel();
            this.ulUser = new Infragistics.Win.Misc.UltraLabel();
            this.ulPassword = new Infragistics.Win.Misc.UltraLabel();
            this.uteServer = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this.uteUser = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this.utePassword = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this.ulNamespace = new Infragistics.Win.Misc.UltraLabel();
            this.ulCategory = new Infragistics.Win.Misc.UltraLabel();
            this.uteNamespace = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this.uteCategory = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this.pnlPageContents.SuspendLayout();
            this.tpPageContents.SuspendLayout();
            this.tpMoreInfo.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ErrorProviderInfo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.uteServer)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.uteUser)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.utePassword)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.uteNamespace)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.uteCategory)).BeginInit();
            this.SuspendLayout();
            // 
            // pnlPageContents
            // 
            resources.ApplyResources(this.pnlPageContents, "pnlPageContents");
            this.pnlPageContents.Controls.Add(this.uteCategory);
            this.pnlPageContents.Controls.Add(this.uteNamespace);
            this.pnlPageContents.Controls.Add(this.ulCategory);
            this.pnlPageContents.Controls.Add(this.ulNamespace);
            this.pnlPageContents.Controls.Add(this.utePassword);
            this.pnlPageContents.Controls.Add(this.uteUser);
            this.pnlPageContents.Controls.Add(this.uteServer);
            this.pnlPageContents.Controls.Add(this.ulPassword);
            this.pnlPageContents.Controls.Add(this.ulUser);
            this.pnlPageContents.Controls.Add(this.ulServer);
            this.ErrorProviderInfo.SetError(this.pnlPageContents, resources.GetString("pnlPageContents.Error"));
            this.ErrorProviderInfo.SetIconAlignment(this.pnlPageContents, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("pnlPageContents.IconAlignment"))));
            this.ErrorProviderInfo.SetIconPadding(this.pnlPageContents, ((int)(resources.GetObject("pnlPageContents.IconPadding"))));
            this.pnlPageContents.Style.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(150)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.pnlPageContents.Style.BackColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(150)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.pnlPageContents.Style.BackColorGradientAngle = 90;
            this.pnlPageContents.Style.BorderBottomWidth = 1;
            this.pnlPageContents.Style.BorderLeftWidth = 1;
            this.pnlPageContents.Style.BorderRightWidth = 1;
            this.pnlPageContents.Style.BorderTopWidth = 1;
            this.pnlPageContents.Style.Class = "";
            this.pnlPageContents.Style.CornerDiameter = 4;
            this.pnlPageContents.Style.CornerType = DevComponents.DotNetBar.eCornerType.Rounded;
            this.pnlPageContents.Style.TextAlignment = DevComponents.DotNetBar.eStyleTextAlignment.Center;
            this.pnlPageContents.Style.TextColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.pnlPageContents.Style.TextLineAlignment = DevComponents.DotNetBar.eStyleTextAlignment.Near;
            this.pnlPageContents.StyleMouseDown.Class = "";
            this.pnlPageContents.StyleMouseDown.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.pnlPageContents.StyleMouseOver.Class = "";
            this.pnlPageContents.StyleMouseOver.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            // 
            // tpPageContents
            // 
            resources.ApplyResources(this.tpPageContents, "tpPageContents");
            this.ErrorProviderInfo.SetError(this.tpPageContents, resources.GetString("tpPageContents.Error"));
            this.ErrorProviderInfo.SetIconAlignment(this.tpPageContents, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("tpPageContents.IconAlignment"))));
            this.ErrorProviderInfo.SetIconPadding(this.tpPageContents, ((int)(resources.GetObject("tpPageContents.IconPadding"))));
            // 
            // tpMoreInfo
            // 
            resources.ApplyResources(this.tpMoreInfo, "tpMoreInfo");
            this.ErrorProviderInfo.SetError(this.tpMoreInfo, resources.GetString("tpMoreInfo.Error"));
            this.ErrorProviderInfo.SetIconAlignment(this.tpMoreInfo, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("tpMoreInfo.IconAlignment"))));
            this.ErrorProviderInfo.SetIconPadding(this.tpMoreInfo, ((int)(resources.GetObject("tpMoreInfo.IconPadding"))));
            // 
            // pnlMoreInfo
            // 
            resources.ApplyResources(this.pnlMoreInfo, "pnlMoreInfo");
            this.ErrorProviderInfo.SetError(this.pnlMoreInfo, resources.GetString("pnlMoreInfo.Error"));
            this.ErrorProviderInfo.SetIconAlignment(this.pnlMoreInfo, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("pnlMoreInfo.IconAlignment"))));
            this.ErrorProviderInfo.SetIconPadding(this.pnlMoreInfo, ((int)(resources.GetObject("pnlMoreInfo.IconPadding"))));
            this.pnlMoreInfo.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.pnlMoreInfo.Style.BackColor1.Alpha = ((byte)(0));
            this.pnlMoreInfo.Style.BackColor1.Color = System.Drawing.Color.Transparent;
            this.pnlMoreInfo.Style.BackColor2.Alpha = ((byte)(0));
            this.pnlMoreInfo.Style.BackColor2.Color = System.Drawing.Color.Transparent;
            this.pnlMoreInfo.Style.BackgroundImagePosition = DevComponents.DotNetBar.eBackgroundImagePosition.Tile;
            this.pnlMoreInfo.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.pnlMoreInfo.Style.CornerType = DevComponents.DotNetBar.eCornerType.Rounded;
            this.pnlMoreInfo.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.pnlMoreInfo.Style.GradientAngle = 90;
            // 
            // ErrorProviderInfo
            // 
            resources.ApplyResources(this.ErrorProviderInfo, "ErrorProviderInfo");
            // 
            // ulServer
            // 
            resources.ApplyResources(this.ulServer, "ulServer");
            resources.ApplyResources(appearance1, "appearance1");
            this.ulServer.Appearance = appearance1;
            this.ErrorProviderInfo.SetError(this.ulServer, resources.GetString("ulServer.Error"));
            this.ErrorProviderInfo.SetIconAlignment(this.ulServer, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("ulServer.IconAlignment"))));
            this.ErrorProviderInfo.SetIconPadding(this.ulServer, ((int)(resources.GetObject("ulServer.IconPadding"))));
            this.ulServer.Name = "ulServer";
            // 
            // ulUser
            // 
            resources.ApplyResources(this.ulUser, "ulUser");
            resources.ApplyResources(appearance2, "appearance2");
            this.ulUser.Appearance = appearance2;
            this.ErrorProviderInfo.SetError(this.ulUser, resources.GetString("ulUser.Error"));
            this.ErrorProviderInfo.SetIconAlignment(this.ulUser, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("ulUser.IconAlignment"))));
            this.ErrorProviderInfo.SetIconPadding(this.ulUser, ((int)(resources.GetObject("ulUser.IconPadding"))));
            this.ulUser.Name = "ulUser";
            // 
            // ulPassword
            // 
            resources.ApplyResources(this.ulPassword, "ulPassword");
            resources.ApplyResources(appearance3, "appearance3");
            this.ulPassword.Appearance = appearance3;
            this.ErrorProviderInfo.SetError(this.ulPassword, resources.GetString("ulPassword.Error"));
            this.ErrorProviderInfo.SetIconAlignment(this.ulPassword, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("ulPassword.IconAlignment"))));
            this.ErrorProviderInfo.SetIconPadding(this.ulPassword, ((int)(resources.GetObject("ulPassword.IconPadding"))));
            this.ulPassword.Name = "ulPassword";
            // 
            // uteServer
            // 
            resources.ApplyResources(this.uteServer, "uteServer");
            this.uteServer.DisplayStyle = Infragistics.Win.EmbeddableElementDisplayStyle.VisualStudio2005;
            this.ErrorProviderInfo.SetError(this.uteServer, resources.GetString("uteServer.Error"));
            this.ErrorProviderInfo.SetIconAlignment(this.uteServer, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("uteServer.IconAlignment"))));
            this.ErrorProviderInfo.SetIconPadding(this.uteServer, ((int)(resources.GetObject("uteServer.IconPadding"))));
            this.uteServer.Name = "uteServer";
            // 
            // uteUser
            // 
            resources.ApplyResources(this.uteUser, "uteUser");
            this.uteUser.DisplayStyle = Infragistics.Win.EmbeddableElementDisplayStyle.VisualStudio2005;
            this.ErrorProviderInfo.SetError(this.uteUser, resources.GetString("uteUser.Error"));
            this.ErrorProviderInfo.SetIconAlignment(this.uteUser, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("uteUser.IconAlignment"))));
            this.ErrorProviderInfo.SetIconPadding(this.uteUser, ((int)(resources.GetObject("uteUser.IconPadding"))));
            this.uteUser.Name = "uteUser";
            // 
            // utePassword
            // 
            resources.ApplyResources(this.utePassword, "utePassword");
            this.utePassword.DisplayStyle = Infragistics.Win.EmbeddableElementDisplayStyle.VisualStudio2005;
            this.ErrorProviderInfo.SetError(this.utePassword, resources.GetString("utePassword.Error"));
            this.ErrorProviderInfo.SetIconAlignment(this.utePassword, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("utePassword.IconAlignment"))));
            this.ErrorProviderInfo.SetIconPadding(this.utePassword, ((int)(resources.GetObject("utePassword.IconPadding"))));
            this.utePassword.Name = "utePassword";
            this.utePassword.PasswordChar = '*';
            // 
            // ulNamespace
            // 
            resources.ApplyResources(this.ulNamespace, "ulNamespace");
            resources.ApplyResources(appearance5, "appearance5");
            this.ulNamespace.Appearance = appearance5;
            this.ErrorProviderInfo.SetError(this.ulNamespace, resources.GetString("ulNamespace.Error"));
            this.ErrorProviderInfo.SetIconAlignment(this.ulNamespace, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("ulNamespace.IconAlignment"))));
            this.ErrorProviderInfo.SetIconPadding(this.ulNamespace, ((int)(resources.GetObject("ulNamespace.IconPadding"))));
            this.ulNamespace.Name = "ulNamespace";
            // 
            // ulCategory
            // 
            resources.ApplyResources(this.ulCategory, "ulCategory");
            resources.ApplyResources(appearance4, "appearance4");
            this.ulCategory.Appearance = appearance4;
            this.ErrorProviderInfo.SetError(this.ulCategory, resources.GetString("ulCategory.Error"));
            this.ErrorProviderInfo.SetIconAlignment(this.ulCategory, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("ulCategory.IconAlignment"))));
            this.ErrorProviderInfo.SetIconPadding(this.ulCategory, ((int)(resources.GetObject("ulCategory.IconPadding"))));
            this.ulCategory.Name = "ulCategory";
            // 
            // uteNamespace
            // 
            resources.ApplyResources(this.uteNamespace, "uteNamespace");
            this.uteNamespace.DisplayStyle = Infragistics.Win.EmbeddableElementDisplayStyle.VisualStudio2005;
            this.ErrorProviderInfo.SetError(this.uteNamespace, resources.GetString("uteNamespace.Error"));
            this.ErrorProviderInfo.SetIconAlignment(this.uteNamespace, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("uteNamespace.IconAlignment"))));
            this.ErrorProviderInfo.SetIconPadding(this.uteNamespace, ((int)(resources.GetObject("uteNamespace.IconPadding"))));
            this.uteNamespace.Name = "uteNamespace";
            // 
            // uteCategory
            // 
            resources.ApplyResources(this.uteCategory, "uteCategory");
            this.uteCategory.DisplayStyle = Infragistics.Win.EmbeddableElementDisplayStyle.VisualStudio2005;
            this.ErrorProviderInfo.SetError(this.uteCategory, resources.GetString("uteCategory.Error"));
            this.ErrorProviderInfo.SetIconAlignment(this.uteCategory, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("uteCategory.IconAlignment"))));
            this.ErrorProviderInfo.SetIconPadding(this.uteCategory, ((int)(resources.GetObject("uteCategory.IconPadding"))));
            this.uteCategory.Name = "uteCategory";
            // 
            // Step3_Authentication
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.EnabledBack = true;
            this.EnabledCancel = true;
            this.EnabledFinish = true;
            this.ErrorProviderInfo.SetError(this, resources.GetString("$this.Error"));
            this.ErrorProviderInfo.SetIconAlignment(this, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("$this.IconAlignment"))));
            this.ErrorProviderInfo.SetIconPadding(this, ((int)(resources.GetObject("$this.IconPadding"))));
            this.Name = "Step3_Authentication";
            this.pnlPageContents.ResumeLayout(false);
            this.pnlPageContents.PerformLayout();
            this.tpPageContents.ResumeLayout(false);
            this.tpMoreInfo.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ErrorProviderInfo)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.uteServer)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.uteUser)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.utePassword)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.uteNamespace)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.uteCategory)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
