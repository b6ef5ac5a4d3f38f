/*
 * Provides a WinForms control for editing a BPMN activity's multi-instance loop settings:
 * ordering, flow-condition behavior, completion condition and complex flow condition. The
 * constructor fills both combos from their enums with localized captions, tagging each item with
 * its enum value, and the public properties read or select items by that tag. The selection
 * handlers show or hide the flow-condition row and the complex-condition editor. They change the
 * control's height by one 27-pixel row for each one they show or hide, through ChangeSize.
 * Clicking a help picture box attaches a HelpAttribute tooltip that uses the panel's colors.
 */
using System;

using System.Windows.Forms;
using Infragistics.Win;
using Infragistics.Win.UltraWinEditors;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.Resources.General;
using Infragistics.Win.UltraWinToolTip;
using DevComponents.DotNetBar.Controls;
using PrireNor.PM.Resources.UI.Controls;


namespace PrireNor.PM.UI.Controls.Property.BPMNProperties
{
    public partial class MultiInstanceLoopProperties : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Direction passed to ChangeSize: More grows the control by one 27-pixel row and Less
        /// shrinks it by one.
        /// </summary>
        private enum StyleSize
        {
            More,
            Less
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is sequential.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is sequential; otherwise, <c>false</c>.
        /// </value>
        public bool IsSequential
        {
            get
            {
                // Reads the enum stored in the selected item's Tag; this needs an item to be
                // selected, and the constructor preselects Sequential.
                MI_Ordering ordering = (MI_Ordering)uceOrdering.SelectedItem.Tag;
                bool isSequential = ordering == MI_Ordering.Sequential;
                return isSequential;
            }
            set
            {
                // False maps to Parallel, so every bool value selects one of the two orderings.
                MI_Ordering ordering = MI_Ordering.Parallel;
                if (value)
                {
                    ordering = MI_Ordering.Sequential;
                }

                this.SelectMI_Ordering(ordering);
            }
        }

        /// <summary>
        /// Gets or sets the behavior.
        /// </summary>
        /// <value>The behavior.</value>
        public MultiInstanceFlowCondition Behavior
        {
            // The selected item's Tag holds the enum value attached in the constructor; All is
            // preselected there.
            get { return (MultiInstanceFlowCondition)this.uceFlowCondition.SelectedItem.Tag; }
            set
            {
                // Unlike SelectMI_Ordering, this path leaves the flow-condition SelectionChanged
                // handler subscribed while it sets the selection.
                this.SelectMI_FlowCondition(value);
            }
        }



        /// <summary>
        /// Gets or sets the completion condition.
        /// </summary>
        /// <value>The completion condition.</value>
        public Expression CompletionCondition
        {
            get { return this.expressionProperty.Expression; }
            set
            {
                this.expressionProperty.Expression = value;
                // Stretches the expression editor to the control width less a 15-pixel margin; its
                // designer limits keep the width between 310 and 460.
                this.expressionProperty.Width = this.Width - 15;
            }
        }

        /// <summary>
        /// Gets or sets the complex flow condition.
        /// </summary>
        /// <value>The complex flow condition.</value>
        public Expression MIComplexFlowCondition
        {
            get { return this.expressionComplex.Expression; }
            set
            {
                this.expressionComplex.Expression = value;
                // Uses the same 15-pixel margin as CompletionCondition.
                this.expressionComplex.Width = this.Width - 15;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MultiInstanceLoopProperties"/> class.
        /// </summary>
        public MultiInstanceLoopProperties()
        {
            this.InitializeComponent();
            // Each enum value adds exactly one combo item, so i tracks the new item's index and
            // SelectedIndex can point at it.
            int i = 0;

            // Enum.GetValues returns values in numeric order, which sets the order of the items in
            // the list.
            foreach (MI_Ordering ordering in Enum.GetValues(typeof(MI_Ordering)))
            {
                this.uceOrdering.Items.Add(ordering.ToString(), Resources.BPMN20EnumStrings.GetMIOrdering(ordering)).Tag = ordering;

                if (ordering == MI_Ordering.Sequential)
                {
                    // Makes Sequential the starting ordering whatever its position in the enum.
                    this.uceOrdering.SelectedIndex = i;
                }
                i++;
            }

            i = 0;
            foreach (MultiInstanceFlowCondition condition in Enum.GetValues(typeof(MultiInstanceFlowCondition)))
            {
                this.uceFlowCondition.Items.Add(condition.ToString(), Resources.BPMN20EnumStrings.GetFlowCondition(condition)).Tag = condition;

                if (condition == MultiInstanceFlowCondition.All)
                {
                    // Makes All the starting flow condition.
                    this.uceFlowCondition.SelectedIndex = i;
                }

                i++;
            }

            // Both expression editors get their captions and tooltips here rather than in the
            // designer.
            this.expressionProperty.TextLabel = PropertiesStrings.MICondition;
            this.expressionComplex.TextLabel = PropertiesStrings.ComplexMICondition;

            this.expressionProperty.TooltipTitle = PropertiesStrings.MICondition;
            this.expressionProperty.TooltipText = HelpAttributes.MIConditionDescription;

            this.expressionComplex.TooltipTitle = PropertiesStrings.Condition;
            this.expressionComplex.TooltipText = HelpAttributes.ConditionExpression;

        }

        /// <summary>
        /// Selects from the specified ordering.
        /// </summary>
        /// <param name="ordering">The ordering.</param>
        private void SelectMI_Ordering(MI_Ordering ordering)
        {
            // Detaching the handler stops the selection change below from running
            // uceOrdering_SelectionChanged and its own resizing and visibility changes; it is
            // attached again at the end.
            this.uceOrdering.SelectionChanged -= new EventHandler(this.uceOrdering_SelectionChanged);

            foreach (ValueListItem item in this.uceOrdering.Items)
            {
                // Items whose Tag matches get selected; if no tag matches, the previous selection
                // stays.
                if ((MI_Ordering)item.Tag == ordering)
                {
                    this.uceOrdering.SelectedItem = item;
                }
            }

            // A height of 63 is the control's minimum size, a single row. Example: at height 90,
            // choosing Sequential shrinks to 63, while choosing Parallel at 63 grows to 90.
            if (ordering == MI_Ordering.Sequential && this.Height > 63)
            {
                this.ChangeSize(StyleSize.Less);
            }
            else if (ordering == MI_Ordering.Parallel && this.Height <= 63)
            {
                this.ChangeSize(StyleSize.More);
            }

            this.uceOrdering.SelectionChanged += new EventHandler(this.uceOrdering_SelectionChanged);
        }

        /// <summary>
        /// Select from the specified condition.
        /// </summary>
        /// <param name="condition">The condition.</param>
        private void SelectMI_FlowCondition(MultiInstanceFlowCondition condition)
        {
            foreach (ValueListItem item in this.uceFlowCondition.Items)
            {
                if ((MultiInstanceFlowCondition)item.Tag == condition)
                {
                    this.uceFlowCondition.SelectedItem = item;
                }
            }

            // The flow-condition row is shown only for parallel ordering, and the height is not
            // changed here.
            bool isParallel = !this.IsSequential;
            this.ulFlowCondition.Visible = isParallel;
            this.uceFlowCondition.Visible = isParallel;
            this.upbFlowCondition.Visible = isParallel;
        }

        /// <summary>
        /// Handles the SelectionChanged event of the uceOrdering control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="T:System.EventArgs"/> instance containing the event data.</param>
        private void uceOrdering_SelectionChanged(object sender, EventArgs e)
        {
            // The cast relies on the handler being attached only to the ordering combo, as the
            // designer does.
            UltraComboEditor uceOrdering = (UltraComboEditor)sender;

            // Any ordering change first hides the complex-condition editor, giving back its row if
            // it was showing.
            if (this.expressionComplex.Visible)
            {
                this.ChangeSize(StyleSize.Less);
            }
            this.expressionComplex.Visible = false;

            // Compares tag and enum through their names, which gives the same result as comparing
            // the values.
            if (uceOrdering.SelectedItem.Tag.ToString() == MI_Ordering.Parallel.ToString())
            {


                this.ulFlowCondition.Visible = true;
                this.uceFlowCondition.Visible = true;
                this.upbFlowCondition.Visible = true;

                // With Complex already chosen, the complex editor comes back. Traced from 63
                // pixels: this grows to 90 and the call below to 117, one row each for the editor
                // and the flow-condition row.
                if (this.uceFlowCondition.SelectedItem != null
                    && (MultiInstanceFlowCondition)this.uceFlowCondition.SelectedItem.Tag == MultiInstanceFlowCondition.Complex)
                {
                    this.expressionComplex.Width = this.Width - 15;
                    this.expressionComplex.Visible = true;
                    this.ChangeSize(StyleSize.More);
                }
                // Adds the row for the flow-condition combo, label and help icon.
                this.ChangeSize(StyleSize.More);
            }
            else
            {
                // The flow-condition label's visibility stands for the whole row, so the row's
                // height is only removed while it is showing.
                if (this.ulFlowCondition.Visible)
                {
                    this.ChangeSize(StyleSize.Less);
                }
                if (this.expressionComplex.Visible)
                {
                    this.ChangeSize(StyleSize.Less);
                }
                // Sequential ordering hides the flow-condition combo, its label and its help icon
                // together.
                this.ulFlowCondition.Visible = false;
                this.uceFlowCondition.Visible = false;
                this.upbFlowCondition.Visible = false;
            }
        }

        /// <summary>
        /// Handles the SelectionChanged event of the uceFlowCondition control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="T:System.EventArgs"/> instance containing the event data.</param>
        private void uceFlowCondition_SelectionChanged(object sender, EventArgs e)
        {
            UltraComboEditor uceFlowCondition = (UltraComboEditor)sender;
            // Only the Complex behavior needs an extra expression; every other value hides it.
            if (uceFlowCondition.SelectedItem.Tag.ToString() == MultiInstanceFlowCondition.Complex.ToString())
            {
                // Sizes the editor before showing it, with the same 15-pixel margin the properties
                // use.
                this.expressionComplex.Width = this.Width - 15;
                this.expressionComplex.Visible = true;
                this.uceFlowCondition.Visible = true;
                this.ulFlowCondition.Visible = true;
                this.ChangeSize(StyleSize.More);
            }
            else
            {
                // Shrinks only when the editor was showing, so switching between two non-Complex
                // values leaves the height alone.
                if (this.expressionComplex.Visible)
                {
                    this.ChangeSize(StyleSize.Less);
                }
                this.expressionComplex.Visible = false;
            }
        }

        /// <summary>
        /// Changes the size from panel.
        /// </summary>
        private void ChangeSize(StyleSize size)
        {
            if (size == StyleSize.More)
            {
                // Width is kept; 27 pixels matches the fixed height of the expression editors set
                // in the designer.
                this.Size = new System.Drawing.Size(this.Size.Width, this.Size.Height + 27);
            }
            else if (size == StyleSize.Less)
            {
                this.Size = new System.Drawing.Size(this.Size.Width, this.Size.Height - 27);
            }
        }

        /// <summary>
        /// Builds a fresh tooltip each time and assigns it to the given control through the shared
        /// tooltip manager, so a later click replaces the earlier tooltip info for that control.
        /// </summary>
        private void CreateTooltip(Control control, string textTitle, string text)
        {
            // The panel's two background colors feed the tooltip gradient so the tooltip matches
            // the panel.
            HelpAttribute help = new HelpAttribute(
                text,
                Infragistics.Win.ToolTipImage.Info,
                textTitle,
                this.panelEx.Style.BackColor1.Color,
                this.panelEx.Style.BackColor2.Color);
            this.ultraToolTipManager1.SetUltraToolTip(control, help);
        }

        #region Click para ayuda

        /// <summary>
        /// Wired in the designer to the ordering help icon.
        /// </summary>
        private void upbMiOrdering_MouseClick(object sender, MouseEventArgs e)
        {
            this.CreateTooltip((Control)sender,
                PropertiesStrings.MIOrdering,
                HelpAttributes.MIOrderingDescription);
        }

        private void upbloopCounter_MouseClick(object sender, MouseEventArgs e)
        {
            this.CreateTooltip((Control)sender,
                PropertiesStrings.LoopCounter,
                HelpAttributes.LoopCounterDescription);
        }

        /// <summary>
        /// Wired in the designer to the flow-condition help icon, which is visible only with
        /// parallel ordering.
        /// </summary>
        private void upbFlowCondition_MouseClick(object sender, MouseEventArgs e)
        {
            this.CreateTooltip((Control)sender,
                PropertiesStrings.FlowCondition,
                HelpAttributes.FlowConditionDescription);
        }

        #endregion
    }


    /// <summary>
    /// Tooltip info preset for help text: an info icon, a title, a vertical gradient between the
    /// two given colors, black text and the normal text style.
    /// </summary>
    public class HelpAttribute : UltraToolTipInfo
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="HelpAttribute"/> class.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <param name="image">The image.</param>
        public HelpAttribute(string text, Infragistics.Win.ToolTipImage image, string textTitle, System.Drawing.Color backColor, System.Drawing.Color backColor2)
        {
            this.ToolTipText = text;
            this.ToolTipImage = image;
            this.ToolTipTitle = textTitle;
            this.Appearance.BackColor = backColor;
            this.Appearance.BackColor2 = backColor2;
            // Vertical gradient runs from BackColor to BackColor2.
            this.Appearance.BackGradientStyle = GradientStyle.Vertical;
            this.Appearance.ForeColor = System.Drawing.Color.Black;
            this.ToolTipTextStyle = ToolTipTextStyle.Normal;
        }

        #endregion 

    }
}
