/*
 * A property panel for an ad hoc subprocess, with a drop-down of every AdHocOrdering value and an
 * embedded expression editor for the completion condition. Each combo item carries its enum value
 * in Tag. The SubProcess setter moves the selection to the object's ordering, and the getter
 * writes the current selection back into the stored object before returning it. The constructor
 * selects Parallel as the default, so an ordering is selected from the start. The completion
 * condition is held by the nested ExpressionProperty, not by the subprocess object.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PrireNor.PM.Resources.UI.Controls;
using PrireNor.PM.Resources.General;
using PrireNor.PM.Resources;

namespace PrireNor.PM.UI.Controls.Property.BPMNProperties
{
    public class EmbeddedSubprocessProperties : UserControl
    {
        /// <summary>
        /// Object returned by SubProcess, created on first read if none was supplied.
        /// </summary>
        private PrireNor.PM.BusinessEntities.BPMN20.AdHocSubProcess subprocess;

        private System.ComponentModel.IContainer components;
        private DevComponents.DotNetBar.PanelEx panelEx;
        private Infragistics.Win.UltraWinEditors.UltraComboEditor uceAdHocOrdering;
        private DevComponents.DotNetBar.LabelX ulAdHocOrdering;
        private ExpressionProperty expressionCompletionCondition;
        private System.Windows.Forms.PictureBox upeAdHocOrdering;
        private Infragistics.Win.UltraWinToolTip.UltraToolTipManager ultraToolTipManager1;

        /// <summary>
        ///     Returns the subprocess object
        /// </summary>
        public PrireNor.PM.BusinessEntities.BPMN20.AdHocSubProcess SubProcess
        {
            get
            {
                if (subprocess == null)
                    subprocess = new PrireNor.PM.BusinessEntities.BPMN20.AdHocSubProcess();

                // Runs on every read, so the returned object always carries the current combo
                // choice, and an object passed to the setter is itself changed.
                subprocess.Ordering = (PrireNor.PM.BusinessEntities.BPMN20.AdHocOrdering) uceAdHocOrdering.SelectedItem.Tag;

                return subprocess;
            }
            set
            {
                // A null value is ignored, which leaves the previous object and selection in
                // place.
                if(value!=null)
                {
                    subprocess = value;
                    SelectAdHocOrdering(subprocess.Ordering);
                }
            }
        }

        public PrireNor.PM.BusinessEntities.BPMN20.Expression AdHocCompletionCondition
        {
            get { return this.expressionCompletionCondition.Expression; }
            set
            {
                this.expressionCompletionCondition.Expression = value;
                // Keeps the nested editor 15 pixels narrower than this control, so a
                // 300-pixel-wide control gives an editor width of 285.
                this.expressionCompletionCondition.Width = this.Width - 15;
            }
        }

        /// <summary>
        /// Constructor method
        /// </summary>
        public EmbeddedSubprocessProperties()
        {
            InitializeComponent();

            // Tracks the position of each added item so that the Parallel item's index can be
            // selected.
            int index = 0;
            //Insert all AdHocOrdering types
            foreach(PrireNor.PM.BusinessEntities.BPMN20.AdHocOrdering ordering in Enum.GetValues(typeof(PrireNor.PM.BusinessEntities.BPMN20.AdHocOrdering)))
            {
                // The key is the enum name, the display text comes from the enum strings, and Tag
                // holds the value that SubProcess reads back.
                this.uceAdHocOrdering.Items.Add(ordering.ToString(), BPMN20EnumStrings.GetAdHocOrdering(ordering)).Tag = ordering;

                if (ordering == PrireNor.PM.BusinessEntities.BPMN20.AdHocOrdering.Parallel)
                    this.uceAdHocOrdering.SelectedIndex = index;

                index++;
            }

            // Sets the label and tooltip strings of the nested editor, which shows them itself.
            expressionCompletionCondition.TextLabel = PropertiesStrings.AdHocCompletionCondition;
            expressionCompletionCondition.TooltipTitle = PropertiesStrings.AdHocCompletionCondition;
            expressionCompletionCondition.TooltipText = HelpAttributes.AdHocCompletionConditionDescription;
        }
 
        /// <summary>
        /// Select an item after getting it from an enum item
        /// </summary>
        /// <param name="ordering">Enum item</param>
        private void SelectAdHocOrdering(PrireNor.PM.BusinessEntities.BPMN20.AdHocOrdering ordering)
        {
            // Scans every item without stopping early, and if none matches, the selection stays
            // unchanged.
            foreach (Infragistics.Win.ValueListItem item in uceAdHocOrdering.Items)
            {
                if((PrireNor.PM.BusinessEntities.BPMN20.AdHocOrdering)item.Tag==ordering)
                {
                    uceAdHocOrdering.SelectedItem = item;
                }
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
            HelpAttribute tooltip = new HelpAttribute(text, Infragistics.Win.ToolTipImage.Info, textTitle, this.panelEx.Style.BackColor1.Color, this.panelEx.Style.BackColor2.Color);
            // Assigning a new tooltip replaces any earlier one for the same control.
            ultraToolTipManager1.SetUltraToolTip(control, tooltip);
        }

        /// <summary>
        /// Show a description of the field AdHoc
        /// </summary>
        /// <param name="sender">Event's sender</param>
        /// <param name="e">Event's arguments</param>
        private void upeAdHocOrdering_MouseClick(object sender, MouseEventArgs e)
        {
            // The title and description come from fixed resource strings, not from settable
            // properties.
            this.CreateTooltip((Control)sender, PropertiesStrings.AdHocCompletionCondition, HelpAttributes.AdHocCompletionDescription);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                // Disposing the container also disposes the tooltip manager created with it.
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Positions and sizes come from the resource file through ApplyResources, not from values
        /// set in this method.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EmbeddedSubprocessProperties));
            this.panelEx = new DevComponents.DotNetBar.PanelEx();
            this.upeAdHocOrdering = new System.Windows.Forms.PictureBox();
            this.expressionCompletionCondition = new ExpressionProperty();
            this.uceAdHocOrdering = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
            this.ulAdHocOrdering = new DevComponents.DotNetBar.LabelX();
            this.ultraToolTipManager1 = new Infragistics.Win.UltraWinToolTip.UltraToolTipManager(this.components);
            this.panelEx.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.upeAdHocOrdering)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.uceAdHocOrdering)).BeginInit();
            this.SuspendLayout();
            // 
            // panelEx
            // 
            this.panelEx.AccessibleDescription = null;
            this.panelEx.AccessibleName = null;
            resources.ApplyResources(this.panelEx, "panelEx");
            this.panelEx.CanvasColor = System.Drawing.SystemColors.Control;
            this.panelEx.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this.panelEx.Controls.Add(this.upeAdHocOrdering);
            this.panelEx.Controls.Add(this.expressionCompletionCondition);
            this.panelEx.Controls.Add(this.uceAdHocOrdering);
            this.panelEx.Controls.Add(this.ulAdHocOrdering);
            this.panelEx.Font = null;
            this.panelEx.Name = "panelEx";
            this.panelEx.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.panelEx.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.panelEx.Style.BackColor2.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.panelEx.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.panelEx.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.panelEx.Style.GradientAngle = 90;
            // 
            // upeAdHocOrdering
            // 
            this.upeAdHocOrdering.AccessibleDescription = null;
            this.upeAdHocOrdering.AccessibleName = null;
            resources.ApplyResources(this.upeAdHocOrdering, "upeAdHocOrdering");
            this.upeAdHocOrdering.BackgroundImage = null;
            this.upeAdHocOrdering.Cursor = System.Windows.Forms.Cursors.Hand;
            this.upeAdHocOrdering.Font = null;
            this.upeAdHocOrdering.ImageLocation = null;
            this.upeAdHocOrdering.Name = "upeAdHocOrdering";
            this.upeAdHocOrdering.TabStop = false;
            this.upeAdHocOrdering.MouseClick += new System.Windows.Forms.MouseEventHandler(this.upeAdHocOrdering_MouseClick);
            // 
            // expressionCompletionCondition
            // 
            this.expressionCompletionCondition.AccessibleDescription = null;
            this.expressionCompletionCondition.AccessibleName = null;
            resources.ApplyResources(this.expressionCompletionCondition, "expressionCompletionCondition");
            this.expressionCompletionCondition.BackgroundImage = null;
            this.expressionCompletionCondition.Expression = null;
            this.expressionCompletionCondition.Font = null;
            this.expressionCompletionCondition.Name = "expressionCompletionCondition";
            // 
            // uceAdHocOrdering
            // 
            this.uceAdHocOrdering.AccessibleDescription = null;
            this.uceAdHocOrdering.AccessibleName = null;
            resources.ApplyResources(this.uceAdHocOrdering, "uceAdHocOrdering");
            this.uceAdHocOrdering.BackgroundImage = null;
            this.uceAdHocOrdering.DisplayStyle = Infragistics.Win.EmbeddableElementDisplayStyle.Office2007;
            this.uceAdHocOrdering.DropDownStyle = Infragistics.Win.DropDownStyle.DropDownList;
            this.uceAdHocOrdering.Font = null;
            this.uceAdHocOrdering.Name = "uceAdHocOrdering";
            // 
            // ulAdHocOrdering
            // 
            this.ulAdHocOrdering.AccessibleDescription = null;
            this.ulAdHocOrdering.AccessibleName = null;
            resources.ApplyResources(this.ulAdHocOrdering, "ulAdHocOrdering");
            this.ulAdHocOrdering.BackgroundImage = null;
            this.ulAdHocOrdering.CommandParameter = null;
            this.ulAdHocOrdering.Font = null;
            this.ulAdHocOrdering.Name = "ulAdHocOrdering";
            this.ulAdHocOrdering.TextAlignment = System.Drawing.StringAlignment.Far;
            // 
            // ultraToolTipManager1
            // 
            this.ultraToolTipManager1.ContainingControl = this;
            // 
            // EmbeddedSubprocessProperties
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = null;
            this.Controls.Add(this.panelEx);
            this.Name = "EmbeddedSubprocessProperties";
            this.panelEx.ResumeLayout(false);
            this.panelEx.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.upeAdHocOrdering)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.uceAdHocOrdering)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
