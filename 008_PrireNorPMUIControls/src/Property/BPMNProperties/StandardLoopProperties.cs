/*
 * Edits the settings of a standard loop: a maximum iteration count in a numeric editor, a loop
 * condition in an embedded ExpressionProperty, and whether the condition is tested before or after
 * each pass, chosen from a drop-down list. The constructor fills the drop-down with one item per
 * TestTime value, each carrying the enum value in its Tag, and starts on After. TestBefore then
 * reads and writes the selection through those tags. The picture boxes beside the fields show help
 * tooltips built by CreateTooltip from resource strings when clicked.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.Resources;
using PrireNor.PM.Resources.General;
using PrireNor.PM.Resources.UI.Controls;
using DevComponents.DotNetBar;

namespace PrireNor.PM.UI.Controls.Property.BPMNProperties
{
	/// <summary>
	/// This is the StandardLoop Properties User Control. It inherits from UserControl and contains all necessary graphical and logic implementation for the StandardLoop.Editor.
	/// </summary>
	public class StandardLoopProperties : UserControl
	{
        #region Designer Variables
        /// <summary>
        /// The tooltip manager is created with this container, so Dispose releases it through the
        /// container.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private DevComponents.DotNetBar.PanelEx panelEx;
        private Infragistics.Win.UltraWinEditors.UltraComboEditor uceTestTime;
        private DevComponents.DotNetBar.LabelX ultraLabel3;
        private DevComponents.DotNetBar.LabelX ultraLabel2;
        /// <summary>
        /// Nullable with a minimum of 0, so its text may be empty, which LoopMaximum turns into 0.
        /// </summary>
        private Infragistics.Win.UltraWinEditors.UltraNumericEditor uneLoopMaximum;
        private ExpressionProperty expressionProperty1;
        private Infragistics.Win.UltraWinToolTip.UltraToolTipManager ultraToolTipManager1;
        private System.Windows.Forms.PictureBox upbLoopMaximum;
        private System.Windows.Forms.PictureBox upbTestTime;
        #endregion

        #region Public Properties

        #region LoopMaximum
        /// <summary>
        /// Returns a integer value that represents the loop maximum property
        /// </summary>
        public int LoopMaximum
        {
            get
            {
                // An empty editor counts as 0; otherwise the text is parsed, e.g. text "5" gives
                // 5.
                if (!string.IsNullOrEmpty(this.uneLoopMaximum.Text))
                {
                    return Convert.ToInt32(this.uneLoopMaximum.Text);
                }
                else
                {
                    return 0;
                }
            }
            set
            {
                // Writing 0 stores the text "0", so reading back goes through the parsing branch
                // and still yields 0.
                this.uneLoopMaximum.Text = Convert.ToString(value);
            }
        }
        #endregion

        #region LoopCondition
        /// <summary>
        /// Gets or sets the loop condition expression for the loop.
        /// </summary>
        public Expression LoopCondition
        {
            get
            {
                return this.expressionProperty1.Expression;
            }
            set
            {
                // Sizing happens only when an expression is assigned, so later resizes of this
                // control do not adjust the editor here.
                this.expressionProperty1.Expression = value;
                // The embedded editor is made 15 narrower than this control, e.g. a width of 300
                // gives 285.
                this.expressionProperty1.Width = this.Width - 15;
            }
        }
        #endregion

        #region TestBefore
        /// <summary>
        /// Gets or sets the condition where TestTime is Before
        /// </summary>
        public bool TestBefore
        {
            get
            {
                // Relies on an item being selected and on its Tag holding a TestTime, both of
                // which the constructor sets up.
                TestTime test = (TestTime)this.uceTestTime.SelectedItem.Tag;
                bool testBefore = (test == TestTime.Before);
                return testBefore;
            }
            set
            {
                // true maps to Before and false to After.
                TestTime test = TestTime.Before;
                if (!value)
                {
                    test = TestTime.After;
                }

                // The item is found by matching tags, not by list position.
                this.SelectTestTime(test);
            }
        }
        #endregion

        #endregion


        #region Constructors
        /// <summary>
        /// Initializes a new instance of the StandardLoopProperties
        /// </summary>
        public StandardLoopProperties()
		{
			this.InitializeComponent();

            // Fill test time combobox
            int index = 0;
            // Each Add appends, so index always equals the position of the item just added in the
            // list.
            foreach (TestTime time in Enum.GetValues(typeof(TestTime)))
            {
                // The item's data value is the enum name and its display text comes from
                // BPMN20EnumStrings; the Tag keeps the enum value itself for TestBefore and
                // SelectTestTime.
                this.uceTestTime.Items.Add(
                            time.ToString(),
                            BPMN20EnumStrings.GetTestTime(time)).Tag = time;

                if (time == TestTime.After)
                {
                    // After is the default selection, so TestBefore reads false until set
                    // otherwise.
                    this.uceTestTime.SelectedIndex = index;
                }

                index++;
            }

            // The embedded expression editor gets its caption and help text here, because
            // InitializeComponent only sets its expression and layout.
            this.expressionProperty1.TextLabel = PropertiesStrings.LoopCondition;
            this.expressionProperty1.TooltipTitle = PropertiesStrings.LoopCondition;
            this.expressionProperty1.TooltipText = HelpAttributes.LoopCondition;
		}
		#endregion

        #region Designer Methods
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // The container is released only on an explicit dispose; on the finalizer path only
            // the base class runs.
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StandardLoopProperties));
            this.panelEx = new DevComponents.DotNetBar.PanelEx();
            this.upbTestTime = new System.Windows.Forms.PictureBox();
            this.upbLoopMaximum = new System.Windows.Forms.PictureBox();
            this.expressionProperty1 = new ExpressionProperty();
            this.uneLoopMaximum = new Infragistics.Win.UltraWinEditors.UltraNumericEditor();
            this.uceTestTime = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
            this.ultraLabel3 = new DevComponents.DotNetBar.LabelX();
            this.ultraLabel2 = new DevComponents.DotNetBar.LabelX();
            this.ultraToolTipManager1 = new Infragistics.Win.UltraWinToolTip.UltraToolTipManager(this.components);
            this.panelEx.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.upbTestTime)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.upbLoopMaximum)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.uneLoopMaximum)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.uceTestTime)).BeginInit();
            this.SuspendLayout();
            // 
            // panelEx
            // 
            this.panelEx.CanvasColor = System.Drawing.SystemColors.Control;
            this.panelEx.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this.panelEx.Controls.Add(this.upbTestTime);
            this.panelEx.Controls.Add(this.upbLoopMaximum);
            this.panelEx.Controls.Add(this.expressionProperty1);
            this.panelEx.Controls.Add(this.uneLoopMaximum);
            this.panelEx.Controls.Add(this.uceTestTime);
            this.panelEx.Controls.Add(this.ultraLabel3);
            this.panelEx.Controls.Add(this.ultraLabel2);
            resources.ApplyResources(this.panelEx, "panelEx");
            this.panelEx.Name = "panelEx";
            this.panelEx.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.panelEx.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.panelEx.Style.BackColor2.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.panelEx.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.panelEx.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.panelEx.Style.GradientAngle = 90;
            // 
            // upbTestTime
            // 
            this.upbTestTime.Cursor = System.Windows.Forms.Cursors.Hand;
            resources.ApplyResources(this.upbTestTime, "upbTestTime");
            this.upbTestTime.Name = "upbTestTime";
            this.upbTestTime.TabStop = false;
            this.upbTestTime.MouseClick += new System.Windows.Forms.MouseEventHandler(this.upbTestTime_MouseClick);
            // 
            // upbLoopMaximum
            // 
            this.upbLoopMaximum.Cursor = System.Windows.Forms.Cursors.Hand;
            resources.ApplyResources(this.upbLoopMaximum, "upbLoopMaximum");
            this.upbLoopMaximum.Name = "upbLoopMaximum";
            this.upbLoopMaximum.TabStop = false;
            this.upbLoopMaximum.MouseClick += new System.Windows.Forms.MouseEventHandler(this.upbLoopMaximum_MouseClick);
            // 
            // expressionProperty1
            // 
            this.expressionProperty1.Expression = null;
            resources.ApplyResources(this.expressionProperty1, "expressionProperty1");
            this.expressionProperty1.Name = "expressionProperty1";
            // 
            // uneLoopMaximum
            // 
            this.uneLoopMaximum.DisplayStyle = Infragistics.Win.EmbeddableElementDisplayStyle.Office2007;
            resources.ApplyResources(this.uneLoopMaximum, "uneLoopMaximum");
            this.uneLoopMaximum.MinValue = 0;
            this.uneLoopMaximum.Name = "uneLoopMaximum";
            this.uneLoopMaximum.Nullable = true;
            this.uneLoopMaximum.PromptChar = ' ';
            this.uneLoopMaximum.SpinButtonDisplayStyle = Infragistics.Win.ButtonDisplayStyle.OnMouseEnter;
            // 
            // uceTestTime
            // 
            this.uceTestTime.DisplayStyle = Infragistics.Win.EmbeddableElementDisplayStyle.Office2007;
            this.uceTestTime.DropDownStyle = Infragistics.Win.DropDownStyle.DropDownList;
            resources.ApplyResources(this.uceTestTime, "uceTestTime");
            this.uceTestTime.Name = "uceTestTime";
            // 
            // ultraLabel3
            // 
            resources.ApplyResources(this.ultraLabel3, "ultraLabel3");
            this.ultraLabel3.Name = "ultraLabel3";
            this.ultraLabel3.TextAlignment = System.Drawing.StringAlignment.Far;
            // 
            // ultraLabel2
            // 
            resources.ApplyResources(this.ultraLabel2, "ultraLabel2");
            this.ultraLabel2.Name = "ultraLabel2";
            this.ultraLabel2.TextAlignment = System.Drawing.StringAlignment.Far;
            // 
            // ultraToolTipManager1
            // 
            this.ultraToolTipManager1.ContainingControl = this;
            // 
            // StandardLoopProperties
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panelEx);
            this.Name = "StandardLoopProperties";
            this.panelEx.ResumeLayout(false);
            this.panelEx.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.upbTestTime)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.upbLoopMaximum)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.uneLoopMaximum)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.uceTestTime)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion

        #region Private Functions
        /// <summary>
        /// Selects the item of the given test time
        /// </summary>
        /// <param name="test">Test time value</param>
        private void SelectTestTime(TestTime test)
        {
            // Checks every item without stopping; the tags are distinct enum values, so at most
            // one matches, and if none does the current selection stays.
            foreach (Infragistics.Win.ValueListItem item in uceTestTime.Items)
            {
                if ((TestTime)item.Tag == test)
                {
                    this.uceTestTime.SelectedItem = item;
                }
            }
        }
        #endregion


        #region Private Methods
        /// <summary>
        /// Show Tooltip help.
        /// </summary>
        /// <param name="control">sender.</param>
        /// <param name="textTitle">title help</param>
        /// <param name="text">text help</param>
        private void CreateTooltip(Control control, string textTitle, string text)
        {
            // Uses the panel's two background colours so the tooltip matches the panel's colour
            // scheme.
            HelpAttribute infoTestTime = new HelpAttribute(
                text,
                Infragistics.Win.ToolTipImage.Info,
                textTitle,
                panelEx.Style.BackColor1.Color,
                panelEx.Style.BackColor2.Color);
            this.ultraToolTipManager1.SetUltraToolTip(control, infoTestTime);
        }
        #endregion

        #region Event Handlers

        #region upbLoopCounter_MouseClick
        /// <summary>
        /// Builds a tooltip on the clicked control from the loop-counter title and description
        /// resources.
        /// </summary>
        private void upbLoopCounter_MouseClick(object sender, MouseEventArgs e)
        {
            this.CreateTooltip(
                (Control)sender,
                PropertiesStrings.LoopCounter,
                HelpAttributes.LoopCounterDescription);
        }
        #endregion

        #region upbLoopMaximum_MouseClick
        /// <summary>
        /// Builds a tooltip on the clicked picture from the loop-maximum resources; the cast holds
        /// because only upbLoopMaximum is wired here.
        /// </summary>
        private void upbLoopMaximum_MouseClick(object sender, MouseEventArgs e)
        {
            this.CreateTooltip(
                (Control)sender,
                PropertiesStrings.LoopMaximum,
                HelpAttributes.LoopMaximumDescription);
        }
        #endregion

        #region upbTestTime_MouseClick
        /// <summary>
        /// Builds a tooltip on the clicked picture from the test-time resources, explaining the
        /// before/after choice.
        /// </summary>
        private void upbTestTime_MouseClick(object sender, MouseEventArgs e)
        {
            this.CreateTooltip(
                (Control)sender,
                PropertiesStrings.TestTime,
                HelpAttributes.TestTimeDescription);
        }
        #endregion

        #endregion
    }
}
