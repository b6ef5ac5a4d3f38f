/*
 * A property-editor row that lets the user pick true or false from a two-item drop-down list,
 * beside a caption and an info icon. Each combo item carries its boolean in Tag, with false at
 * index 0 and true at index 1. Value reads and writes the selection through that order. Clicking
 * the icon builds a tooltip from the title and text the owner set beforehand.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PrireNor.PM.Resources.General;
using PrireNor.PM.Resources.UI.Controls;

namespace PrireNor.PM.UI.Controls.Property.BPMNProperties
{
    public class BooleanProperty : UserControl
    {
        private System.ComponentModel.IContainer components;
        private DevComponents.DotNetBar.PanelEx panelEx;
        private Infragistics.Win.UltraWinEditors.UltraComboEditor uceBoolean;
        private DevComponents.DotNetBar.LabelX ulBoolean;
        private System.Windows.Forms.PictureBox upbBoolean;
        private Infragistics.Win.UltraWinToolTip.UltraToolTipManager ultraToolTipManager1;

        /// <summary>
        /// Title and description shown when the icon is clicked; both stay null until the owner
        /// sets them.
        /// </summary>
        private string tooltipTitle;
        private string tooltipDescription;

        public bool Value
        {
            get
            {
                // Requires a selected item, and the constructor selects none, so an owner should
                // set Value before reading it.
                return (bool)this.uceBoolean.SelectedItem.Tag;
            }
            set
            {
                this.SelectBoolean(value);
            }
        }

        public string TextLabel
        {
            set { this.ulBoolean.Text = value; }
        }

        public string TooltipTitle
        {
            set{this.tooltipTitle = value;}
        }

        public string TooltipText
        {
            set { this.tooltipDescription = value; }
        }

        public BooleanProperty()
        {
            InitializeComponent();

            // The first item is tagged with this value (false) and the second with its negation
            // (true).
            bool trueVal = false;

            //Add combobox items, FALSE value must be the first one
            this.uceBoolean.Items.Add(EnumerationStrings.ActivityProperties_False, EnumerationStrings.ActivityProperties_False).Tag = trueVal;
            this.uceBoolean.Items.Add(EnumerationStrings.ActivityProperties_True, EnumerationStrings.ActivityProperties_True).Tag = !trueVal;
        }

        /// <summary>
        /// Relies on the item order set in the constructor: false picks Items[0] and true picks
        /// Items[1].
        /// </summary>
        private void SelectBoolean(bool value)
        {
            if (value == false)
            {
                this.uceBoolean.SelectedItem = this.uceBoolean.Items[0] as Infragistics.Win.ValueListItem;
            }
            else
            {
                this.uceBoolean.SelectedItem = this.uceBoolean.Items[1] as Infragistics.Win.ValueListItem;
            }
        }

        /// <summary>
        /// Create a new tooltip
        /// </summary>
        /// <param name="control">Control that links to the tooltip</param>
        /// <param name="textTitle">Tooltip's title</param>
        /// <param name="text">Tooltip's description</param>
        private void CreateTooltip(Control control, string textTitle, string text)
        {
            // The manager is handed the tooltip before the using block disposes it.
            using (HelpAttribute tooltip = new HelpAttribute(text, Infragistics.Win.ToolTipImage.Info, textTitle, this.panelEx.Style.BackColor1.Color, this.panelEx.Style.BackColor2.Color))
            {
                ultraToolTipManager1.SetUltraToolTip(control, tooltip);
            }
        }

        /// <summary>
        /// The tooltip is rebuilt on every click, so a title or text set after construction takes
        /// effect on the next click.
        /// </summary>
        private void upbBoolean_MouseClick(object sender, MouseEventArgs e)
        {
            this.CreateTooltip((Control)sender, this.tooltipTitle, this.tooltipDescription);
        }

        protected override void Dispose(bool disposing)
        {
            // components owns the tooltip manager, because InitializeComponent creates that
            // manager with this container.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BooleanProperty));
            this.panelEx = new DevComponents.DotNetBar.PanelEx();
            this.upbBoolean = new System.Windows.Forms.PictureBox();
            this.uceBoolean = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
            this.ulBoolean = new DevComponents.DotNetBar.LabelX();
            this.ultraToolTipManager1 = new Infragistics.Win.UltraWinToolTip.UltraToolTipManager(this.components);
            this.panelEx.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.upbBoolean)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.uceBoolean)).BeginInit();
            this.SuspendLayout();
            // 
            // panelEx
            // 
            this.panelEx.CanvasColor = System.Drawing.SystemColors.Control;
            this.panelEx.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this.panelEx.Controls.Add(this.upbBoolean);
            this.panelEx.Controls.Add(this.uceBoolean);
            this.panelEx.Controls.Add(this.ulBoolean);
            this.panelEx.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelEx.Location = new System.Drawing.Point(0, 0);
            this.panelEx.Name = "panelEx";
            this.panelEx.Size = new System.Drawing.Size(321, 29);
            this.panelEx.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.panelEx.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.panelEx.Style.BackColor2.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.panelEx.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.panelEx.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.panelEx.Style.GradientAngle = 90;
            this.panelEx.TabIndex = 0;
            // 
            // upbBoolean
            // 
            this.upbBoolean.Cursor = System.Windows.Forms.Cursors.Hand;
            this.upbBoolean.Image = ((System.Drawing.Image)(resources.GetObject("upbBoolean.Image")));
            this.upbBoolean.Location = new System.Drawing.Point(113, 5);
            this.upbBoolean.Name = "upbBoolean";
            this.upbBoolean.Size = new System.Drawing.Size(16, 16);
            this.upbBoolean.TabIndex = 2;
            this.upbBoolean.TabStop = false;
            this.upbBoolean.MouseClick += new System.Windows.Forms.MouseEventHandler(this.upbBoolean_MouseClick);
            // 
            // uceBoolean
            // 
            this.uceBoolean.DisplayStyle = Infragistics.Win.EmbeddableElementDisplayStyle.Office2007;
            this.uceBoolean.DropDownStyle = Infragistics.Win.DropDownStyle.DropDownList;
            this.uceBoolean.Location = new System.Drawing.Point(130, 3);
            this.uceBoolean.Name = "uceBoolean";
            this.uceBoolean.Size = new System.Drawing.Size(130, 24);
            this.uceBoolean.TabIndex = 1;
            // 
            // ulBoolean
            // 
            this.ulBoolean.Location = new System.Drawing.Point(3, 4);
            this.ulBoolean.Name = "ulBoolean";
            this.ulBoolean.Size = new System.Drawing.Size(111, 18);
            this.ulBoolean.TabIndex = 0;
            this.ulBoolean.TextAlignment = System.Drawing.StringAlignment.Far;
            // 
            // ultraToolTipManager1
            // 
            this.ultraToolTipManager1.ContainingControl = this;
            // 
            // BooleanProperty
            // 
            this.Controls.Add(this.panelEx);
            this.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "BooleanProperty";
            this.Size = new System.Drawing.Size(321, 29);
            this.panelEx.ResumeLayout(false);
            this.panelEx.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.upbBoolean)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.uceBoolean)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
