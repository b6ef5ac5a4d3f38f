/*
 * Shows the version and author of a business process diagram in two text boxes inside a styled
 * panel. Clicking the picture next to either field pops up a help tooltip. The Version and Autor
 * properties read and write the text boxes directly, so the control keeps no copy of its own.
 * InitializeComponent must run first, in the constructor, because it creates those boxes, wires
 * the click handlers and hands the tooltip manager the components container that Dispose releases.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using PrireNor.PM.Resources;
using PrireNor.PM.Resources.UI.Controls;
using DevComponents.DotNetBar;

namespace PrireNor.PM.UI.Controls.Property.BPMNProperties
{
    /// <summary>
    ///  This is the BusinessProcessDiagram Properties User Control. 
    ///  It inherits from UserControl and contains all neccesary graphical and logic implementation for the BusinessProcessDiagram.Editor.
    /// </summary>
    public class BusinessProcessDiagramProperties : UserControl
    {
        #region Designer Variables
        /// <summary>
        /// The tooltip manager is created with this container, and Dispose releases the container,
        /// which takes the manager with it.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private DevComponents.DotNetBar.PanelEx panelEx;
        private DevComponents.DotNetBar.LabelX ulAuthor;
        private DevComponents.DotNetBar.LabelX ulVersion;
        private DevComponents.DotNetBar.Controls.TextBoxX uteVersion;
        private DevComponents.DotNetBar.Controls.TextBoxX uteAutor;
        private System.Windows.Forms.PictureBox upbVersion;
        private System.Windows.Forms.PictureBox upbAuthor;
        private Infragistics.Win.UltraWinToolTip.UltraToolTipManager ultraToolTipManager1;
        #endregion

        #region Public properties

        #region Version

        /// <summary>
        /// Gets or sets the Version of the BusinessProcessDiagram
        /// </summary>
        public string Version
        {
            set
            {
                // The text box is the only storage, so the getter returns whatever is displayed at
                // that moment, including later user edits.
                this.uteVersion.Text = value;
            }
            get
            {
                return this.uteVersion.Text;
            }
        }

        #endregion

        #region Autor

        /// <summary>
        /// Gets or sets the autor of the BusinessProcessDiagram.
        /// </summary>
        public string Autor
        {
            set
            {
                // Like Version, this has no backing field; the author text lives only in the text
                // box.
                this.uteAutor.Text = value;
            }
            get
            {
                return this.uteAutor.Text;
            }
        }

        #endregion

        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the BusinessProcessDiagramProperties
        /// </summary>
        public BusinessProcessDiagramProperties()
        {
            // Builds the child controls and hooks the picture-box clicks; both properties
            // dereference text boxes created here, so nothing may touch them before this call.
            this.InitializeComponent();
        }
        #endregion

        #region Designer Methods
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // The container is released only on an explicit dispose; on the finalizer path
            // (disposing false) only the base class runs.
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BusinessProcessDiagramProperties));
            this.panelEx = new DevComponents.DotNetBar.PanelEx();
            this.upbAuthor = new System.Windows.Forms.PictureBox();
            this.upbVersion = new System.Windows.Forms.PictureBox();
            this.uteAutor = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.uteVersion = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.ulAuthor = new DevComponents.DotNetBar.LabelX();
            this.ulVersion = new DevComponents.DotNetBar.LabelX();
            this.ultraToolTipManager1 = new Infragistics.Win.UltraWinToolTip.UltraToolTipManager(this.components);
            this.panelEx.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.upbAuthor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.upbVersion)).BeginInit();
            this.SuspendLayout();
            // 
            // panelEx
            // 
            this.panelEx.CanvasColor = System.Drawing.SystemColors.Control;
            this.panelEx.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this.panelEx.Controls.Add(this.upbAuthor);
            this.panelEx.Controls.Add(this.upbVersion);
            this.panelEx.Controls.Add(this.uteAutor);
            this.panelEx.Controls.Add(this.uteVersion);
            this.panelEx.Controls.Add(this.ulAuthor);
            this.panelEx.Controls.Add(this.ulVersion);
            resources.ApplyResources(this.panelEx, "panelEx");
            this.panelEx.Name = "panelEx";
            this.panelEx.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.panelEx.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.panelEx.Style.BackColor2.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.panelEx.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.panelEx.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.panelEx.Style.GradientAngle = 90;
            // 
            // upbAuthor
            // 
            this.upbAuthor.Cursor = System.Windows.Forms.Cursors.Hand;
            resources.ApplyResources(this.upbAuthor, "upbAuthor");
            this.upbAuthor.Name = "upbAuthor";
            this.upbAuthor.TabStop = false;
            this.upbAuthor.MouseClick += new System.Windows.Forms.MouseEventHandler(this.upbAuthor_MouseClick);
            // 
            // upbVersion
            // 
            this.upbVersion.Cursor = System.Windows.Forms.Cursors.Hand;
            resources.ApplyResources(this.upbVersion, "upbVersion");
            this.upbVersion.Name = "upbVersion";
            this.upbVersion.TabStop = false;
            this.upbVersion.MouseClick += new System.Windows.Forms.MouseEventHandler(this.upbVersion_MouseClick);
            // 
            // uteAutor
            // 
            resources.ApplyResources(this.uteAutor, "uteAutor");
            this.uteAutor.Border.Class = "TextBoxBorder";
            this.uteAutor.Name = "uteAutor";
            // 
            // uteVersion
            // 
            resources.ApplyResources(this.uteVersion, "uteVersion");
            this.uteVersion.Border.Class = "TextBoxBorder";
            this.uteVersion.Name = "uteVersion";
            // 
            // ulAuthor
            // 
            resources.ApplyResources(this.ulAuthor, "ulAuthor");
            this.ulAuthor.Name = "ulAuthor";
            this.ulAuthor.TextAlignment = System.Drawing.StringAlignment.Far;
            // 
            // ulVersion
            // 
            resources.ApplyResources(this.ulVersion, "ulVersion");
            this.ulVersion.Name = "ulVersion";
            this.ulVersion.TextAlignment = System.Drawing.StringAlignment.Far;
            // 
            // ultraToolTipManager1
            // 
            this.ultraToolTipManager1.ContainingControl = this;
            // 
            // BusinessProcessDiagramProperties
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panelEx);
            this.Name = "BusinessProcessDiagramProperties";
            this.panelEx.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.upbAuthor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.upbVersion)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Create a Tooltip
        /// </summary>
        /// <param name="control">Control where the tooltip will be created</param>
        /// <param name="textTitle">Title to the tooltip</param>
        /// <param name="text">Text to the tooltip</param>
        private void CreateTooltip(Control control, string textTitle, string text)
        {
            // Colours the tooltip with the panel's two background colours so it matches the
            // panel's colour scheme; the help object is disposed when the using block ends, after
            // the manager has been handed it.
            using (HelpAttribute infoTestTime = new HelpAttribute(
                text,
                Infragistics.Win.ToolTipImage.Info,
                textTitle,
                this.panelEx.Style.BackColor1.Color,
                this.panelEx.Style.BackColor2.Color))
            {
                this.ultraToolTipManager1.SetUltraToolTip(control, infoTestTime);
            }
        }
        #endregion
        
        #region Event Handlers

        #region  upbVersion_MouseClick
        /// <summary>
        /// Each click builds a fresh tooltip on the clicked picture box from the version title and
        /// description resources.
        /// </summary>
        private void upbVersion_MouseClick(object sender, MouseEventArgs e)
        {
            this.CreateTooltip(
                (Control)sender, 
                HelpAttributes.VersionTitle, 
                HelpAttributes.VersionDescription);
        }
        #endregion

        #region upbAuthor_MouseClick
        /// <summary>
        /// Same as the version handler but with the author resource strings; the cast to Control
        /// holds because only upbAuthor is wired to this handler.
        /// </summary>
        private void upbAuthor_MouseClick(object sender, MouseEventArgs e)
        {
            this.CreateTooltip(
                (Control)sender,
                HelpAttributes.AuthorTitle,
                HelpAttributes.AuthorDescription);
        }
        #endregion
        
        #endregion
    }
}
