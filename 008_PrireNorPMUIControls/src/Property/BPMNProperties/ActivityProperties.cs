/*
 * A Windows Forms panel for editing an activity's start and completion quantities, each in a
 * numeric editor with a minimum of 1. The StartQuantity and CompletionQuantity properties read and
 * write those editors directly, returning 1 when an editor's value prints as empty. Clicking the
 * info icon beside an editor attaches a help tooltip, coloured like the panel, to that icon. A
 * validation error on the start editor shows a modal error message.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PrireNor.PM.Resources.UI.Controls;
using PrireNor.PM.UI.Controls.Common;
using Infragistics.Win;
using PrireNor.PM.Resources;

namespace PrireNor.PM.UI.Controls.Property.BPMNProperties
{
    public class ActivityProperties : UserControl
    {
        private System.ComponentModel.IContainer components;
        private DevComponents.DotNetBar.PanelEx panelEx;
        private DevComponents.DotNetBar.LabelX ulStartQuantity;
        private DevComponents.DotNetBar.LabelX ulCompletionQuantity;
        private Infragistics.Win.UltraWinEditors.UltraNumericEditor uneStartQuantity;
        private Infragistics.Win.UltraWinEditors.UltraNumericEditor uneCompletionQuantity;
        /// <summary>
        /// Created in InitializeComponent with the components container, so Dispose releases it
        /// through that container.
        /// </summary>
        private Infragistics.Win.UltraWinToolTip.UltraToolTipManager ultraToolTipManager1;
        private System.Windows.Forms.PictureBox upbCompletionQuantity;
        private System.Windows.Forms.PictureBox upbStartQuantity;

        public int StartQuantity
        {
            get
            {
                // Converts the editor value with Convert.ToInt32, so an entry of 3 returns 3. If
                // the value's string form is empty it returns 1, matching the editor's MinValue
                // and NullText.
                return (!string.IsNullOrEmpty(uneStartQuantity.Value.ToString()))? Convert.ToInt32(uneStartQuantity.Value):1;
            }
            set
            {
                // The value goes straight to the editor, so it is subject to the editor's MinValue
                // of 1.
                uneStartQuantity.Value = value;
            }
        }

        public int CompletionQuantity
        {
            get
            {
                // Uses the same rule as StartQuantity: the converted editor value, or 1 when its
                // text is empty.
                return (!string.IsNullOrEmpty(uneCompletionQuantity.Value.ToString())) ? Convert.ToInt32(uneCompletionQuantity.Value) : 1;
            }
            set
            {
                uneCompletionQuantity.Value = value;
            }
        }
        /// <summary>
        /// Constructor
        /// </summary>
        public ActivityProperties()
        {
            // This must run before StartQuantity or CompletionQuantity is used, since both read
            // editors created here.
            InitializeComponent();
        }

        /// <summary>
        /// This handler is wired in InitializeComponent to the start editor's ValidationError
        /// event. It shows the localized start-quantity message in a modal dialog.
        /// </summary>
        private void uneStartQuantity_ValidationError(object sender, Infragistics.Win.UltraWinEditors.ValidationErrorEventArgs e)
        {
            using (FrmMessageBox frm = new FrmMessageBox(this, Messages.ActivityProperties_ValidtationStart, "Error", MessageBoxButtons.OK,
            MessageBoxIcon.Asterisk,
            MessageBoxDefaultButton.Button1,
            MessageBoxOptions.DefaultDesktopOnly))
            {
                frm.ShowDialog();
            }
        }

        /// <summary>
        /// Sets the UltraTooltip for the control 
        /// </summary>
        /// <param name="control"><see cref="Control"/></param>
        /// <param name="textTitle">Title</param>
        /// <param name="text">Body</param>
        private void CreateTooltip(Control control, string textTitle, string text)
        {
            //Tooltip designer
            HelpAttribute bodyToolTip =
                new HelpAttribute(
                    text,
                    ToolTipImage.Info,
                    textTitle,
                    this.panelEx.Style.BackColor1.Color,
                    this.panelEx.Style.BackColor2.Color);

            using (bodyToolTip)
            {
                //Set the tooltip to the control    
                this.ultraToolTipManager1.SetUltraToolTip(control, bodyToolTip);
            }
        }

        #region Events

        /// <summary>
        /// Control that's has tooltip info
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void upbCompletionQuantity_MouseClick(object sender, MouseEventArgs e)
        {
            // sender is the clicked icon, so the tooltip attaches to the icon rather than to the
            // editor. This class sets no tooltip on the icon until it has been clicked.
            this.CreateTooltip((Control)sender,
                               HelpAttributes.CompletionQuantityTitle, 
                               HelpAttributes.CompletionQuantityDescription);
        }

        /// <summary>
        /// Control that's has tooltip info
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void upbStartQuantity_MouseClick(object sender, MouseEventArgs e)
        {
            this.CreateTooltip((Control)sender,
                               HelpAttributes.StartQuantityTitle, 
                               HelpAttributes.StartQuantityDescription);
        }
        #endregion

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Disposes the container, which holds the tooltip manager. The child controls are left
            // to base.Dispose.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// ApplyResources pulls sizes, positions and texts from the control's resources. The
        /// BeginInit and EndInit calls bracket all property setup so the editors and picture boxes
        /// apply their settings together.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ActivityProperties));
            this.panelEx = new DevComponents.DotNetBar.PanelEx();
            this.upbCompletionQuantity = new System.Windows.Forms.PictureBox();
            this.upbStartQuantity = new System.Windows.Forms.PictureBox();
            this.uneCompletionQuantity = new Infragistics.Win.UltraWinEditors.UltraNumericEditor();
            this.uneStartQuantity = new Infragistics.Win.UltraWinEditors.UltraNumericEditor();
            this.ulCompletionQuantity = new DevComponents.DotNetBar.LabelX();
            this.ulStartQuantity = new DevComponents.DotNetBar.LabelX();
            this.ultraToolTipManager1 = new Infragistics.Win.UltraWinToolTip.UltraToolTipManager(this.components);
            this.panelEx.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.upbCompletionQuantity)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.upbStartQuantity)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.uneCompletionQuantity)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.uneStartQuantity)).BeginInit();
            this.SuspendLayout();
            // 
            // panelEx
            // 
            this.panelEx.CanvasColor = System.Drawing.SystemColors.Control;
            this.panelEx.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this.panelEx.Controls.Add(this.upbCompletionQuantity);
            this.panelEx.Controls.Add(this.upbStartQuantity);
            this.panelEx.Controls.Add(this.uneCompletionQuantity);
            this.panelEx.Controls.Add(this.uneStartQuantity);
            this.panelEx.Controls.Add(this.ulCompletionQuantity);
            this.panelEx.Controls.Add(this.ulStartQuantity);
            resources.ApplyResources(this.panelEx, "panelEx");
            this.panelEx.Name = "panelEx";
            this.panelEx.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.panelEx.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.panelEx.Style.BackColor2.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.panelEx.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.panelEx.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.panelEx.Style.GradientAngle = 90;
            this.panelEx.TextDockConstrained = false;
            // 
            // upbCompletionQuantity
            // 
            this.upbCompletionQuantity.Cursor = System.Windows.Forms.Cursors.Hand;
            resources.ApplyResources(this.upbCompletionQuantity, "upbCompletionQuantity");
            this.upbCompletionQuantity.Name = "upbCompletionQuantity";
            this.upbCompletionQuantity.TabStop = false;
            this.upbCompletionQuantity.MouseClick += new System.Windows.Forms.MouseEventHandler(this.upbCompletionQuantity_MouseClick);
            // 
            // upbStartQuantity
            // 
            this.upbStartQuantity.Cursor = System.Windows.Forms.Cursors.Hand;
            resources.ApplyResources(this.upbStartQuantity, "upbStartQuantity");
            this.upbStartQuantity.Name = "upbStartQuantity";
            this.upbStartQuantity.TabStop = false;
            this.upbStartQuantity.MouseClick += new System.Windows.Forms.MouseEventHandler(this.upbStartQuantity_MouseClick);
            // 
            // uneCompletionQuantity
            // 
            resources.ApplyResources(this.uneCompletionQuantity, "uneCompletionQuantity");
            this.uneCompletionQuantity.DisplayStyle = Infragistics.Win.EmbeddableElementDisplayStyle.Office2007;
            this.uneCompletionQuantity.MinValue = 1;
            this.uneCompletionQuantity.Name = "uneCompletionQuantity";
            this.uneCompletionQuantity.Nullable = true;
            this.uneCompletionQuantity.NullText = "1";
            this.uneCompletionQuantity.PromptChar = ' ';
            this.uneCompletionQuantity.SpinButtonDisplayStyle = Infragistics.Win.ButtonDisplayStyle.OnMouseEnter;
            // 
            // uneStartQuantity
            // 
            resources.ApplyResources(this.uneStartQuantity, "uneStartQuantity");
            this.uneStartQuantity.DisplayStyle = Infragistics.Win.EmbeddableElementDisplayStyle.Office2007;
            this.uneStartQuantity.MinValue = 1;
            this.uneStartQuantity.Name = "uneStartQuantity";
            this.uneStartQuantity.Nullable = true;
            this.uneStartQuantity.NullText = "1";
            this.uneStartQuantity.PromptChar = ' ';
            this.uneStartQuantity.SpinButtonDisplayStyle = Infragistics.Win.ButtonDisplayStyle.OnMouseEnter;
            this.uneStartQuantity.ValidationError += new Infragistics.Win.UltraWinEditors.UltraNumericEditorBase.ValidationErrorEventHandler(this.uneStartQuantity_ValidationError);
            // 
            // ulCompletionQuantity
            // 
            this.ulCompletionQuantity.BackgroundStyle.Class = "";
            this.ulCompletionQuantity.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            resources.ApplyResources(this.ulCompletionQuantity, "ulCompletionQuantity");
            this.ulCompletionQuantity.Name = "ulCompletionQuantity";
            this.ulCompletionQuantity.TextAlignment = System.Drawing.StringAlignment.Far;
            // 
            // ulStartQuantity
            // 
            this.ulStartQuantity.BackgroundStyle.Class = "";
            this.ulStartQuantity.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            resources.ApplyResources(this.ulStartQuantity, "ulStartQuantity");
            this.ulStartQuantity.Name = "ulStartQuantity";
            this.ulStartQuantity.TextAlignment = System.Drawing.StringAlignment.Far;
            // 
            // ultraToolTipManager1
            // 
            this.ultraToolTipManager1.ContainingControl = this;
            // 
            // ActivityProperties
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panelEx);
            this.Name = "ActivityProperties";
            this.panelEx.ResumeLayout(false);
            this.panelEx.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.upbCompletionQuantity)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.upbStartQuantity)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.uneCompletionQuantity)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.uneStartQuantity)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
