/*
 * Collects a server address, user name and password on one step of a sequential wizard, and blocks
 * the Next button until they pass checks. The three public properties read and write the text
 * editors directly, so a caller can pre-fill or read the values at any time after construction.
 * When Next is pressed, OnValidateNext checks the fields in order and then hands all three values
 * to SharePointManager. Any failure shows a modal message box and sets Cancel, so the wizard stays
 * on this page.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using Vision.Forms.Wizard.SequentialWizard;
using System.Windows.Forms;
using PrireNor.PM.UI.Controls.Common;
using PrireNor.PM.Resources;
using PrireNor.PM.Resources.UI.Controls;
using PrireNor.PM.BusinessLogic.Util;

namespace PrireNor.PM.UI.Controls.Property.Wizards.SharePoint.Steps
{
    /// <summary>
    /// LocationServer leverages the class <see cref="CtrlSequentialWizardPage"/>
    /// </summary>
    public class LocationServer : CtrlSequentialWizardPage
    {
        private System.ComponentModel.IContainer components;
        private Infragistics.Win.Misc.UltraLabel ulServerMsg;
        private Infragistics.Win.UltraWinEditors.UltraTextEditor uteServer;
        private Infragistics.Win.UltraWinEditors.UltraTextEditor utePassword;
        private Infragistics.Win.UltraWinEditors.UltraTextEditor uteUser;
        private Infragistics.Win.Misc.UltraLabel ulPassword;
        private Infragistics.Win.Misc.UltraLabel ulUser;

        /// <summary>
        /// Disposes the components container only on explicit disposal and when it exists, then
        /// lets the base page release its own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Places the six labels and editors on the inherited pnlPageContents panel, and styles
        /// that panel and pnlMoreInfo. Their text, size and position come from the resource file
        /// through ApplyResources, so layout changes belong there. The Suspend/Resume and
        /// BeginInit/EndInit pairs must stay matched.
        /// </summary>
        private void InitializeComponent()
        {
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LocationServer));
            this.ulServerMsg = new Infragistics.Win.Misc.UltraLabel();
            this.uteServer = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this.ulUser = new Infragistics.Win.Misc.UltraLabel();
            this.ulPassword = new Infragistics.Win.Misc.UltraLabel();
            this.uteUser = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this.utePassword = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this.pnlPageContents.SuspendLayout();
            this.tpPageContents.SuspendLayout();
            this.tpMoreInfo.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ErrorProviderInfo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.uteServer)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.uteUser)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.utePassword)).BeginInit();
            this.SuspendLayout();
            // 
            // pnlPageContents
            // 
            this.pnlPageContents.Controls.Add(this.utePassword);
            this.pnlPageContents.Controls.Add(this.uteUser);
            this.pnlPageContents.Controls.Add(this.ulPassword);
            this.pnlPageContents.Controls.Add(this.ulUser);
            this.pnlPageContents.Controls.Add(this.uteServer);
            this.pnlPageContents.Controls.Add(this.ulServerMsg);
            this.pnlPageContents.Style.BackColor = System.Drawing.Color.FromArgb(((byte)(150)), ((byte)(255)), ((byte)(255)), ((byte)(255)));
            this.pnlPageContents.Style.BackColor2 = System.Drawing.Color.FromArgb(((byte)(150)), ((byte)(255)), ((byte)(255)), ((byte)(255)));
            this.pnlPageContents.Style.BackColorGradientAngle = 90;
            this.pnlPageContents.Style.BorderBottomWidth = 1;
            this.pnlPageContents.Style.BorderLeftWidth = 1;
            this.pnlPageContents.Style.BorderRightWidth = 1;
            this.pnlPageContents.Style.BorderTopWidth = 1;
            this.pnlPageContents.Style.Class = "";
            this.pnlPageContents.Style.CornerDiameter = 4;
            this.pnlPageContents.Style.CornerType = DevComponents.DotNetBar.eCornerType.Rounded;
            this.pnlPageContents.Style.TextAlignment = DevComponents.DotNetBar.eStyleTextAlignment.Center;
            this.pnlPageContents.Style.TextColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.ItemText;
            this.pnlPageContents.Style.TextLineAlignment = DevComponents.DotNetBar.eStyleTextAlignment.Near;
            this.pnlPageContents.StyleMouseDown.Class = "";
            this.pnlPageContents.StyleMouseDown.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.pnlPageContents.StyleMouseOver.Class = "";
            this.pnlPageContents.StyleMouseOver.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            // 
            // pnlMoreInfo
            // 
            this.pnlMoreInfo.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.pnlMoreInfo.Style.BackColor1.Alpha = ((byte)(0));
            this.pnlMoreInfo.Style.BackColor1.Color = System.Drawing.Color.Transparent;
            this.pnlMoreInfo.Style.BackColor2.Alpha = ((byte)(0));
            this.pnlMoreInfo.Style.BackColor2.Color = System.Drawing.Color.Transparent;
            this.pnlMoreInfo.Style.BackgroundImagePosition = DevComponents.DotNetBar.eBackgroundImagePosition.Center;
            this.pnlMoreInfo.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.BarDockedBorder;
            this.pnlMoreInfo.Style.CornerType = DevComponents.DotNetBar.eCornerType.Rounded;
            this.pnlMoreInfo.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.ItemText;
            this.pnlMoreInfo.Style.GradientAngle = 90;
            // 
            // ulServerMsg
            // 
            resources.ApplyResources(appearance1, "appearance1");
            this.ulServerMsg.Appearance = appearance1;
            resources.ApplyResources(this.ulServerMsg, "ulServerMsg");
            this.ulServerMsg.Name = "ulServerMsg";
            // 
            // uteServer
            // 
            this.uteServer.DisplayStyle = Infragistics.Win.EmbeddableElementDisplayStyle.BlendedBorders;
            resources.ApplyResources(this.uteServer, "uteServer");
            this.uteServer.Name = "uteServer";
            //
            // ulUser
            //
            resources.ApplyResources(appearance2, "appearance2");
            this.ulUser.Appearance = appearance2;
            resources.ApplyResources(this.ulUser, "ulUser");
            this.ulUser.Name = "ulUser";
            //
            // ulPassword
            //
            resources.ApplyResources(appearance3, "appearance3");
            this.ulPassword.Appearance = appearance3;
            resources.ApplyResources(this.ulPassword, "ulPassword");
            this.ulPassword.Name = "ulPassword";
            //
            // uteUser
            //
            this.uteUser.DisplayStyle = Infragistics.Win.EmbeddableElementDisplayStyle.BlendedBorders;
            resources.ApplyResources(this.uteUser, "uteUser");
            this.uteUser.Name = "uteUser";
            //
            // utePassword
            //
            this.utePassword.DisplayStyle = Infragistics.Win.EmbeddableElementDisplayStyle.BlendedBorders;
            resources.ApplyResources(this.utePassword, "utePassword");
            this.utePassword.Name = "utePassword";
            this.utePassword.PasswordChar = '*';
            // 
            // LocationServer
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.EnabledBack = true;
            this.EnabledCancel = true;
            this.EnabledNext = true;
            this.Name = "LocationServer";
            this.pnlPageContents.ResumeLayout(false);
            this.pnlPageContents.PerformLayout();
            this.tpPageContents.ResumeLayout(false);
            this.tpMoreInfo.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ErrorProviderInfo)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.uteServer)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.uteUser)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.utePassword)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="LocationServer"/> class.
        /// </summary>
        public LocationServer()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Gets or sets the server.
        /// </summary>
        /// <value>The server.</value>
        public string Server
        {
            // Returns whatever the editor holds at that moment, with no trimming, so a value of
            // spaces only counts as non-empty.
            get { return this.uteServer.Text; }
            set { this.uteServer.Text = value; }
        }

        /// <summary>
        /// Gets or sets the user.
        /// </summary>
        /// <value>The user.</value>
        public string User
        {
            get { return this.uteUser.Text; }
            set { this.uteUser.Text = value; }
        }

        /// <summary>
        /// Gets or sets the password.
        /// </summary>
        /// <value>The password.</value>
        public string Password
        {
            get { return this.utePassword.Text; }
            set { this.utePassword.Text = value; }
        }

        /// <summary>
        /// Called when [validate next].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.ComponentModel.CancelEventArgs"/> instance containing the event data.</param>
        public override void OnValidateNext(object sender, CancelEventArgs e)
        {
            // Only the first failing check is reported: an empty server is reported before an
            // empty user, and the password is not checked here.
            if (string.IsNullOrEmpty(this.uteServer.Text))
            {
                FrmMessageBox message = new FrmMessageBox(this, Messages.Wizard_ServerEmpty, PrireNor.PM.Resources.UI.Messages.ApplicationTitle,
                    MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                message.ShowDialog();
                // Setting Cancel keeps the wizard from moving to the next step.
                e.Cancel = true;            
            }
            else
                if (string.IsNullOrEmpty(this.uteUser.Text))
                {
                    FrmMessageBox message = new FrmMessageBox(this, Messages.Wizard_UserEmpty, PrireNor.PM.Resources.UI.Messages.ApplicationTitle,
                        MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                    message.ShowDialog();
                    e.Cancel = true; 
                }
                else
                {
                    try
                    {
                        this.Cursor = Cursors.Arrow;
                        // The values are passed exactly as typed. If the manager cannot be created
                        // or ValidateWsdl throws, control goes to the catch block.
                        SharePointManager _manager = new SharePointManager(this.uteServer.Text, this.uteUser.Text, this.utePassword.Text);
                        _manager.ValidateWsdl(this.uteServer.Text);
                        this.Cursor = Cursors.Default;
                    }
                    catch (Exception ex)
                    {
                        // Joins the exception text and the formatted help text with an HTML line
                        // break, so the message box is expected to render markup.
                        string _message = @"<br/>" + string.Format(Messages.SP_Help, PrireNor.PM.Resources.UI.Links.SP_HelpLink);
                        FrmMessageBox message = new FrmMessageBox(this, ex.Message + _message, "Error",
                            MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);                        
                        message.ShowDialog();
                        e.Cancel = true;
                    }
                    finally
                    {
                        // Runs on success and failure alike, so the cursor is always reset to the
                        // default.
                        this.Cursor = Cursors.Default;
                    }
                }
        }
    }
}
