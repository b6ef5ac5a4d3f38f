/*
 * Edits a name as plain text and a description as rich text, each with a help icon that shows a
 * tooltip when clicked. The description is held as RTF in a RichTextBox and is turned into HTML
 * body content when read, and from XHTML or plain text when written, all through XHTMLUtil. The
 * zoom button copies that RTF into a larger FormattedTextEditor in a modal dialog, and copies it
 * back only when the dialog returns OK. Ctrl+V in the description pastes plain text only.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using PrireNor.PM.BusinessEntities.Util;
using PrireNor.PM.Resources.UI.Controls;
using Infragistics.Win.UltraWinToolTip;

namespace PrireNor.PM.UI.Controls.Property.BPMNProperties
{
    /// <summary>
    /// Summary description for BasicProperties.
    /// </summary>
    public class BasicProperties : System.Windows.Forms.UserControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;
        private DevComponents.DotNetBar.PanelEx panelEx;
        private DevComponents.DotNetBar.LabelX ulDescription;
        private DevComponents.DotNetBar.LabelX ulName;
        private DevComponents.DotNetBar.Controls.TextBoxX uteName;
        private System.Windows.Forms.PictureBox upbName;
        /// <summary>
        /// Created with the components container, so Dispose releases it; the two help icon click
        /// handlers attach their tooltips through it.
        /// </summary>
        private UltraToolTipManager ultraToolTipManager1;
        private System.Windows.Forms.PictureBox upbDescription;
        private DevComponents.DotNetBar.ButtonX btnZoom;
        /// <summary>
        /// Holds the description as RTF; both DescriptionProperty and the zoom dialog read and
        /// write its Rtf property.
        /// </summary>
        private System.Windows.Forms.RichTextBox uteDescription;
        private DevComponents.DotNetBar.PanelEx pnlDescription;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BasicProperties));
            this.panelEx = new DevComponents.DotNetBar.PanelEx();
            this.pnlDescription = new DevComponents.DotNetBar.PanelEx();
            this.uteDescription = new System.Windows.Forms.RichTextBox();
            this.btnZoom = new DevComponents.DotNetBar.ButtonX();
            this.upbDescription = new System.Windows.Forms.PictureBox();
            this.upbName = new System.Windows.Forms.PictureBox();
            this.ulDescription = new DevComponents.DotNetBar.LabelX();
            this.ulName = new DevComponents.DotNetBar.LabelX();
            this.uteName = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.ultraToolTipManager1 = new Infragistics.Win.UltraWinToolTip.UltraToolTipManager(this.components);
            this.panelEx.SuspendLayout();
            this.pnlDescription.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.upbDescription)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.upbName)).BeginInit();
            this.SuspendLayout();
            // panelEx
            this.panelEx.CanvasColor = System.Drawing.SystemColors.Control;
            this.panelEx.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this.panelEx.Controls.Add(this.pnlDescription);
            this.panelEx.Controls.Add(this.btnZoom);
            this.panelEx.Controls.Add(this.upbDescription);
            this.panelEx.Controls.Add(this.upbName);
            this.panelEx.Controls.Add(this.ulDescription);
            this.panelEx.Controls.Add(this.ulName);
            this.panelEx.Controls.Add(this.uteName);
            resources.ApplyResources(this.panelEx, "panelEx");
            this.panelEx.Name = "panelEx";
            this.panelEx.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.panelEx.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.panelEx.Style.BackColor2.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.panelEx.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.panelEx.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.panelEx.Style.GradientAngle = 90;
            this.panelEx.TextDockConstrained = false;
            // pnlDescription
            resources.ApplyResources(this.pnlDescription, "pnlDescription");
            this.pnlDescription.CanvasColor = System.Drawing.SystemColors.Control;
            this.pnlDescription.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this.pnlDescription.Controls.Add(this.uteDescription);
            this.pnlDescription.Name = "pnlDescription";
            this.pnlDescription.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.pnlDescription.Style.BackColor1.Color = System.Drawing.Color.Transparent;
            this.pnlDescription.Style.BackColor2.Color = System.Drawing.Color.Transparent;
            this.pnlDescription.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.pnlDescription.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.pnlDescription.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.pnlDescription.Style.GradientAngle = 90;
            // uteDescription
            resources.ApplyResources(this.uteDescription, "uteDescription");
            this.uteDescription.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.uteDescription.Name = "uteDescription";
            this.uteDescription.KeyDown += new System.Windows.Forms.KeyEventHandler(this.uteDescription_KeyDown);
            // btnZoom
            this.btnZoom.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            resources.ApplyResources(this.btnZoom, "btnZoom");
            this.btnZoom.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnZoom.Image = ((System.Drawing.Image)(resources.GetObject("btnZoom.Image")));
            this.btnZoom.Name = "btnZoom";
            this.btnZoom.Click += new System.EventHandler(this.btnZoom_Click);
            // upbDescription
            this.upbDescription.Cursor = System.Windows.Forms.Cursors.Hand;
            resources.ApplyResources(this.upbDescription, "upbDescription");
            this.upbDescription.Name = "upbDescription";
            this.upbDescription.TabStop = false;
            this.upbDescription.MouseClick += new System.Windows.Forms.MouseEventHandler(this.upbDescription_MouseClick);
            // upbName
            this.upbName.Cursor = System.Windows.Forms.Cursors.Hand;
            resources.ApplyResources(this.upbName, "upbName");
            this.upbName.Name = "upbName";
            this.upbName.TabStop = false;
            this.upbName.MouseClick += new System.Windows.Forms.MouseEventHandler(this.upbName_MouseClick);
            // ulDescription
            this.ulDescription.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            resources.ApplyResources(this.ulDescription, "ulDescription");
            this.ulDescription.Name = "ulDescription";
            this.ulDescription.TextAlignment = System.Drawing.StringAlignment.Far;
            // ulName
            this.ulName.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            resources.ApplyResources(this.ulName, "ulName");
            this.ulName.Name = "ulName";
            this.ulName.TextAlignment = System.Drawing.StringAlignment.Far;
            // uteName
            resources.ApplyResources(this.uteName, "uteName");
            this.uteName.Border.Class = "TextBoxBorder";
            this.uteName.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.uteName.Name = "uteName";
            // ultraToolTipManager1 
            this.ultraToolTipManager1.ContainingControl = this;
            // BasicProperties
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panelEx);
            this.Name = "BasicProperties";
            this.panelEx.ResumeLayout(false);
            this.pnlDescription.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.upbDescription)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.upbName)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Setting null is ignored and keeps the current text; any other value, including an empty
        /// string, replaces it.
        /// </summary>
        public string NameProperty
        {
            get
            {
                return this.uteName.Text;
            }
            set
            {
                if (value != null)
                    this.uteName.Text = value;
            }
        }
        public string DescriptionProperty
        {
            get
            {
                // The RTF is converted to full HTML and only the body content is returned, so
                // callers get markup and not raw text.
                return XHTMLUtil.ExtractBodyTagContent(XHTMLUtil.ConvertToHtml(this.uteDescription.Rtf));
            }
            set
            {
                if (value != null)
                {
                    // XHTML input has unsupported HTML removed before conversion to RTF, while any
                    // other input replaces the content as plain text and drops all formatting.
                    if (XHTMLUtil.IsXHTML(value))
                        this.uteDescription.Rtf = XHTMLUtil.ConvertToRtf(XHTMLUtil.RemoveNotSupportedHtml(value));
                    else
                        this.uteDescription.Text = value;
                }
            }
        }

        public BasicProperties()
        {
            InitializeComponent();
        }
        
        /// <summary>
        /// Create a tooltip for a picturebox object
        /// </summary>
        /// <param name="control">Tooltip control</param>
        /// <param name="text">Message</param>
        private void CreateTooltip(Control control, string textTitle, string text)
        {
            // The tooltip colours come from the panel's two background gradient colours, and each
            // click calls SetUltraToolTip again for the clicked control.
            using (HelpAttribute item = new HelpAttribute(text, Infragistics.Win.ToolTipImage.Info, textTitle, this.panelEx.Style.BackColor1.Color, this.panelEx.Style.BackColor2.Color))
            {
                this.ultraToolTipManager1.SetUltraToolTip(control, item);
            }
        }

        /// <summary>
        /// Switches the description label, help icon, text box and zoom button together, and leaves
        /// the name controls visible.
        /// </summary>
        public void ShowHideDescription(bool show)
        {
            this.ulDescription.Visible = show;
            this.upbDescription.Visible = show;
            this.uteDescription.Visible = show;
            this.btnZoom.Visible = show;
        }

        public void SetBasicPropertiesControlDisability(bool isDisabled)
        {
            // Both fields are cleared on every call, whether enabling or disabling, so callers
            // must set the values again afterwards.
            this.NameProperty = string.Empty;
            this.DescriptionProperty = string.Empty;
            this.uteName.Enabled = !isDisabled;
            this.uteDescription.Enabled = !isDisabled;
            this.btnZoom.Enabled = !isDisabled;
        }

        #region Actions

        /// <summary>
        /// The cast holds because this handler is attached only to the upbName PictureBox.
        /// </summary>
        private void upbName_MouseClick(object sender, MouseEventArgs e)
        {
            //Create a tooltip
            this.CreateTooltip((Control)sender, HelpAttributes.NameTitle, HelpAttributes.NameDescription);
        }

        private void upbDescription_MouseClick(object sender, MouseEventArgs e)
        {
            //Create a tooltip
            this.CreateTooltip((Control)sender, HelpAttributes.DescriptionTitle, HelpAttributes.DescriptionDescription);
        }
        #endregion

        private void btnZoom_Click(object sender, EventArgs e)
        {
            // The dialog is disposed when the using block ends, whether the user accepts or
            // cancels.
            using (Common.ControlDialog dialog = new Common.ControlDialog())
            {
                dialog.Text = CaptionStrings.EditFields;
                dialog.MaximizeBox = true;
                dialog.FormBorderStyle = FormBorderStyle.FixedDialog;
                dialog.MinimumSize = new System.Drawing.Size(500, 500);

                Common.FormattedTextEditor textEditor = new Common.FormattedTextEditor();
                textEditor.Height = 75;
                // The editor gets a copy of the current RTF, so edits in the dialog do not reach
                // the description until OK.
                textEditor.Rtf = this.uteDescription.Rtf;
                dialog.Control = textEditor;

                // Any result other than OK discards the edits and leaves the description as it
                // was.
                if (dialog.ShowDialog() == DialogResult.OK)
                    this.uteDescription.Rtf = textEditor.Rtf;
            }
        }

        /// <summary>
        /// Ctrl+V pastes the clipboard text as plain text in place of the selection, and the rest
        /// of the description keeps its formatting. For example, with "abcdef" and "cd" selected,
        /// pasting "XY" gives "abXYef" with the caret at 4, just after "XY".
        /// </summary>
        private void uteDescription_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Control && e.KeyCode == Keys.V)
            {
                // Layout is suspended around the paste, and resumed after it.
                this.uteDescription.SuspendLayout();
                // With no text on the clipboard the content is left unchanged.
                this.uteDescription.Paste(DataFormats.GetFormat(DataFormats.Text));
                this.uteDescription.ResumeLayout();
                // Marking the key handled stops further default processing of Ctrl+V after the
                // plain-text paste.
                e.Handled = true;
            }
        }
    }
}
