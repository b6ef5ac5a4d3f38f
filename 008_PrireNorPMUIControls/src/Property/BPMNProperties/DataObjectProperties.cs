/*
 * Shows one editable value with a caption and a help picture, as a reusable single-field editor
 * whose caption and help text come from the caller rather than being fixed. Value reads and writes
 * the text box directly, TextLabel sets the caption, and TooltipTitle and TooltipText only store
 * strings in private fields. Those fields are used later, when the help picture is clicked and its
 * handler builds a tooltip from them, so they should be set before the user can click.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using DevComponents.DotNetBar;

namespace PrireNor.PM.UI.Controls.Property.BPMNProperties
{
    /// <summary>
    /// This is the DataObject Properties User Control. 
    /// It inherits from UserControl and contains all necessary graphical and logic implementation for the DataObject.
    /// </summary>
    public class DataObjectProperties : UserControl
    {
        #region Designer Variables
        private System.ComponentModel.IContainer components;
        private DevComponents.DotNetBar.PanelEx panelEx;
        private DevComponents.DotNetBar.Controls.TextBoxX uteState;
        private DevComponents.DotNetBar.LabelX ulState;
        private System.Windows.Forms.PictureBox upbHelp;
        private Infragistics.Win.UltraWinToolTip.UltraToolTipManager ultraToolTipManager1;
        #endregion

        #region Public Properties

        #region Value
        /// <summary>
        /// Gets or sets the value of the property value
        /// </summary>
        public string Value
        {
            set
            {
                // The text box is the only storage; the getter returns what is displayed,
                // including user edits.
                this.uteState.Text = value;
            }
            get
            {
                return this.uteState.Text;
            }
        }
        #endregion

        #region TextLabel
        /// <summary>
        /// Sets the value of the property TextLabel
        /// </summary>
        public string TextLabel
        {
            set
            {
                // Write-only: the caption goes onto the label and cannot be read back through this
                // control.
                this.ulState.Text = value;
            }
        }
        #endregion

        #region TooltipTitle
        /// <summary>
        /// Sets the title of the help tooltip
        /// </summary>
        public string TooltipTitle
        {
            set
            {
                // Only stored here; nothing is shown until the help picture is clicked.
                this.tooltipTitle = value;
            }
        }
        #endregion

        #region TooltipText
        /// <summary>
        /// Sets the text of the help tooltip
        /// </summary>
        public string TooltipText
        {
            set
            {
                this.tooltipDescription = value;
            }
        }
        #endregion

        #endregion

        #region Private Variables
        /// <summary>
        /// Both stay null until the matching setter is called, and are passed as they are to the
        /// tooltip on each click.
        /// </summary>
        private string tooltipTitle;
        private string tooltipDescription;
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the DataObjectProperties
        /// </summary>
        public DataObjectProperties()
        {
            // Creates the panel, text box, label and help picture and wires upbHelp's click; the
            // properties rely on these controls existing.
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DataObjectProperties));
            this.panelEx = new DevComponents.DotNetBar.PanelEx();
            this.upbHelp = new System.Windows.Forms.PictureBox();
            this.uteState = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.ulState = new DevComponents.DotNetBar.LabelX();
            this.ultraToolTipManager1 = new Infragistics.Win.UltraWinToolTip.UltraToolTipManager(this.components);
            this.panelEx.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.upbHelp)).BeginInit();
            this.SuspendLayout();
            // 
            // panelEx
            // 
            this.panelEx.CanvasColor = System.Drawing.SystemColors.Control;
            this.panelEx.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this.panelEx.Controls.Add(this.upbHelp);
            this.panelEx.Controls.Add(this.uteState);
            this.panelEx.Controls.Add(this.ulState);
            resources.ApplyResources(this.panelEx, "panelEx");
            this.panelEx.Name = "panelEx";
            this.panelEx.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.panelEx.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.panelEx.Style.BackColor2.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.panelEx.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.panelEx.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.panelEx.Style.GradientAngle = 90;
            // 
            // upbHelp
            // 
            this.upbHelp.Cursor = System.Windows.Forms.Cursors.Hand;
            resources.ApplyResources(this.upbHelp, "upbHelp");
            this.upbHelp.Name = "upbHelp";
            this.upbHelp.TabStop = false;
            this.upbHelp.MouseClick += new System.Windows.Forms.MouseEventHandler(this.upbHelp_MouseClick);
            // 
            // uteState
            // 
            resources.ApplyResources(this.uteState, "uteState");
            this.uteState.Border.Class = "TextBoxBorder";
            this.uteState.Name = "uteState";
            // 
            // ulState
            // 
            resources.ApplyResources(this.ulState, "ulState");
            this.ulState.Name = "ulState";
            this.ulState.TextAlignment = System.Drawing.StringAlignment.Far;
            // 
            // ultraToolTipManager1
            // 
            this.ultraToolTipManager1.ContainingControl = this;
            // 
            // DataObjectProperties
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panelEx);
            this.Name = "DataObjectProperties";
            this.panelEx.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.upbHelp)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Create a Tooltip
        /// </summary>
        /// <param name="control">Control where the tooltip will be created</param>
        /// <param name="title">Title to the tooltip</param>
        /// <param name="text">Text to the tooltip</param>
        private void CreateTooltip(Control control, string title, string text)
        {
            // Uses the panel's two background colours so the tooltip matches the panel's colour
            // scheme.
            HelpAttribute infoTestTime = new HelpAttribute(
                text,
                Infragistics.Win.ToolTipImage.Info,
                title,
                this.panelEx.Style.BackColor1.Color,
                this.panelEx.Style.BackColor2.Color);
            // The new help object is assigned to the control on every call.
            this.ultraToolTipManager1.SetUltraToolTip(control, infoTestTime);
        }
        #endregion

        private void upbHelp_MouseClick(object sender, MouseEventArgs e)
        {
            // The title and text are read at click time, so values set through TooltipTitle or
            // TooltipText after construction appear on the next click.
            this.CreateTooltip(
                (Control)sender,
                this.tooltipTitle,
                this.tooltipDescription);
        }
    }
}
