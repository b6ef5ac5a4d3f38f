/*
 * Shows a borderless promotional dialog whose designer-built panel holds a message, a "no thanks"
 * markup link and an image label that acts as a button. After the designer setup,
 * InitializeControls recolours the message text. Clicking the image label closes the dialog with
 * Yes and opens an external page. Clicking the markup link closes it with No. Hovering the image
 * label switches the form's cursor to a hand.
 */
using System;
using System.Windows.Forms;
using DevComponents.DotNetBar;

namespace PrireNor.PM.UI.Controls.Registration
{
    public class DlgPrirenorBanner : Form
    {
        #region Fields

        private System.ComponentModel.IContainer components;
        /// <summary>
        /// lblGoToPrirenor reacts to a plain Click anywhere on it, while lblNoThanks reacts only to
        /// clicks on a markup link inside its text.
        /// </summary>
        private LabelX lblGoToPrirenor;
        private LabelX lblNoThanks;
        private PanelEx pnlContainer;
        private Label lblDidYouKnow;
        private LabelX lblText;

        #endregion

        #region Constructors

        /// <summary>
        /// Main constructors.
        /// </summary>
        public DlgPrirenorBanner()
        {
            InitializeComponent();
            // Must follow InitializeComponent, because the labels it recolours are created there
            // and would still be null before it.
            this.InitializeControls();
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Initializes the controls.
        /// </summary>
        private void InitializeControls()
        {
            // Set in code after the resources were applied, so these colours override whatever the
            // designer resources gave the labels.
            this.lblDidYouKnow.ForeColor = System.Drawing.ColorTranslator.FromHtml("#fe431c");
            this.lblText.ForeColor = System.Drawing.ColorTranslator.FromHtml("#666");
        }

        /// <summary>
        /// Handles the NO THANKS link clicked.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="DevComponents.DotNetBar.MarkupLinkClickEventArgs"/> instance containing the event data.</param>
        private void OnNoThanksLinkClicked(object sender, MarkupLinkClickEventArgs e)
        {
            this.Close();
            // The caller reads No here, which tells a decline apart from the Yes set by the image
            // label.
            DialogResult = System.Windows.Forms.DialogResult.No;
        }

        /// <summary>
        /// Handles the LEARN HOW clicked.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The instance containing the event data.</param>
        private void OnLearnHowLinkClicked(object sender, EventArgs e)
        {
            this.Close();
            DialogResult = System.Windows.Forms.DialogResult.Yes;

            // The page is opened after the dialog is closed and its result set.
            PrireNor.PM.BusinessLogic.Util.OS.OpenUrl(Resources.UI.Links.GoBeyondProcessModeling);
        }

        /// <summary>
        /// Handles the mouse moved.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.Forms.MouseEventArgs"/> instance containing the event data.</param>
        private void OnLearnHowMouseMove(object sender, MouseEventArgs e)
        {
            // Changes the form's cursor rather than the label's. MouseMove fires repeatedly, but
            // reassigning the same cursor has no further effect.
            this.Cursor = Cursors.Hand;
        }

        /// <summary>
        /// Handles the mouse leave.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The instance containing the event data.</param>
        private void OnLearnHowMouseLeave(object sender, EventArgs e)
        {
            // Restores the form cursor when the pointer leaves the image label, undoing the hand
            // set on mouse move.
            this.Cursor = Cursors.Default;
        }

        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DlgPrirenorBanner));
            this.lblGoToPrirenor = new DevComponents.DotNetBar.LabelX();
            this.lblNoThanks = new DevComponents.DotNetBar.LabelX();
            this.pnlContainer = new DevComponents.DotNetBar.PanelEx();
            this.lblText = new DevComponents.DotNetBar.LabelX();
            this.lblDidYouKnow = new System.Windows.Forms.Label();
            this.pnlContainer.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblGoToPrirenor
            // 
            resources.ApplyResources(this.lblGoToPrirenor, "lblGoToPrirenor");
            this.lblGoToPrirenor.BackgroundImage = PrireNor.PM.UI.Controls.Properties.Resources.learn_how_button;
            this.lblGoToPrirenor.BackgroundStyle.BackColor = System.Drawing.Color.FromArgb(0, 255, 255, 255);
            this.lblGoToPrirenor.BackgroundStyle.BackColor2 = System.Drawing.Color.Transparent;
            this.lblGoToPrirenor.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblGoToPrirenor.ForeColor = System.Drawing.Color.White;
            this.lblGoToPrirenor.Name = "lblGoToPrirenor";
            this.lblGoToPrirenor.SingleLineColor = System.Drawing.Color.Transparent;
            this.lblGoToPrirenor.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.lblGoToPrirenor.TextAlignment = System.Drawing.StringAlignment.Center;
            this.lblGoToPrirenor.WordWrap = true;
            this.lblGoToPrirenor.Click += new System.EventHandler(this.OnLearnHowLinkClicked);
            this.lblGoToPrirenor.MouseLeave += new System.EventHandler(this.OnLearnHowMouseLeave);
            this.lblGoToPrirenor.MouseMove += new System.Windows.Forms.MouseEventHandler(this.OnLearnHowMouseMove);
            // 
            // lblNoThanks
            // 
            resources.ApplyResources(this.lblNoThanks, "lblNoThanks");
            this.lblNoThanks.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblNoThanks.Name = "lblNoThanks";
            this.lblNoThanks.MarkupLinkClick += new DevComponents.DotNetBar.MarkupLinkClickEventHandler(this.OnNoThanksLinkClicked);
            // 
            // pnlContainer
            // 
            resources.ApplyResources(this.pnlContainer, "pnlContainer");
            this.pnlContainer.CanvasColor = System.Drawing.SystemColors.Control;
            this.pnlContainer.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.pnlContainer.Controls.Add(this.lblText);
            this.pnlContainer.Controls.Add(this.lblDidYouKnow);
            this.pnlContainer.Controls.Add(this.lblNoThanks);
            this.pnlContainer.Controls.Add(this.lblGoToPrirenor);
            this.pnlContainer.Name = "pnlContainer";
            this.pnlContainer.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.pnlContainer.Style.BackColor1.Color = System.Drawing.Color.Transparent;
            this.pnlContainer.Style.BackColor2.Color = System.Drawing.Color.Transparent;
            this.pnlContainer.Style.BackgroundImage = PrireNor.PM.UI.Controls.Properties.Resources.learnHow500;
            this.pnlContainer.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.pnlContainer.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.pnlContainer.Style.GradientAngle = 90;
            // 
            // lblText
            // 
            resources.ApplyResources(this.lblText, "lblText");
            this.lblText.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblText.Name = "lblText";
            this.lblText.TextLineAlignment = System.Drawing.StringAlignment.Near;
            this.lblText.WordWrap = true;
            // 
            // lblDidYouKnow
            // 
            resources.ApplyResources(this.lblDidYouKnow, "lblDidYouKnow");
            this.lblDidYouKnow.Name = "lblDidYouKnow";
            // 
            // DlgPrirenorBanner
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pnlContainer);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "DlgPrirenorBanner";
            this.pnlContainer.ResumeLayout(false);
            this.pnlContainer.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
