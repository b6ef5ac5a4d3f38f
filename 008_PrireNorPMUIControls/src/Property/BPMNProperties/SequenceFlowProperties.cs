/*
 * Shows the properties of a BPMN sequence flow: a combo box for the condition type and an
 * expression editor that is visible only while the Expression type is selected. The SequenceFlow
 * setter loads a flow, fills the combo with the condition types allowed for the flow's source
 * element and selects the flow's current type. The getter writes the combo choice and the editor's
 * expression back into that same flow object and returns it. Clicking the info picture box
 * attaches a help tooltip to it.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using PrireNor.PM.BusinessEntities.BPMN20;
using Infragistics.Win;
using Infragistics.Win.UltraWinToolTip;
using System.Diagnostics;
using Infragistics.Win.Misc;

namespace PrireNor.PM.UI.Controls.Property.BPMNProperties
{
    /// <summary>
    ///  Provides the UserControl which will be show when the element Sequence Flow will be selected.
    /// </summary>
    public partial class SequenceFlowProperties : UserControl
    {
        #region Attributes
        /// <summary>
        /// The flow last passed to the setter; the getter modifies and returns this same instance
        /// rather than a copy.
        /// </summary>
        private SequenceFlow element;
        #endregion

        #region Properties
        public SequenceFlow SequenceFlow
        {
            get
            {
                if (uceConditionType.SelectedItem != null)
                {
                    // An empty selection leaves the flow's existing condition type unchanged.
                    element.ConditionType = (ConditionType)uceConditionType.SelectedItem.DataValue;
                }


                // Unlike the type, the expression is always copied back, so a hidden editor
                // holding null clears the flow's expression.
                element.ConditionExpression = ConditionExpression.Expression;

                return element;
            }
            set
            {
                // A null value only clears the editor; the previous flow and the combo items stay
                // as they were.
                if (value != null)
                {
                    element = value;
                    // An expression with null text is treated as no expression, so the editor
                    // starts empty.
                    if (element.ConditionExpression != null && element.ConditionExpression.Text != null)
                        ConditionExpression.Expression = element.ConditionExpression;
                    else
                        ConditionExpression.Expression = null;
                    var elementSource = element.Source;
                    
                    // The list is rebuilt for each flow because the allowed types depend on the
                    // source element and on the current type.
                    uceConditionType.Items.Clear();
                    // None is offered unless the source is a DataObject, a DataStoreReference or
                    // an InputOutputSpecification; a flow with no source gets it too.
                    if (elementSource == null || (elementSource.ElementType != ElementType.DataObject &&
                                                  elementSource.ElementType != ElementType.DataStoreReference &&
                                                  elementSource.ElementType != ElementType.InputOutputSpecification))
                    {
                        uceConditionType.Items.Add(ConditionType.None,PrireNor.PM.Resources.General.EnumerationStrings.ConditionType_None);
                    }

                    // Default is offered for Activity sources or a missing source, and also kept
                    // for any flow already typed Default so its current value can still be shown.
                    if (elementSource == null || elementSource is Activity || element.ConditionType == ConditionType.Default)
                    {
                        uceConditionType.Items.Add(ConditionType.Default, PrireNor.PM.Resources.General.EnumerationStrings.ConditionType_Default);
                    }

                    // Expression is offered for Activity sources, a missing source, or one of the
                    // three data kinds when the flow is not Default. For example, a DataObject
                    // source with type Default ends up with only Default in the list.
                    if (elementSource == null || elementSource is Activity || ((elementSource.ElementType == ElementType.DataObject ||
                                                  elementSource.ElementType == ElementType.DataStoreReference ||
                                                  elementSource.ElementType == ElementType.InputOutputSpecification) &&
                                                  element.ConditionType != ConditionType.Default))
                    {
                        uceConditionType.Items.Add(ConditionType.Expression, PrireNor.PM.Resources.General.EnumerationStrings.ConditionType_Expression);                        
                    }
                    
                    // If the flow's type is not among the rebuilt items, nothing is selected.
                    foreach (var item in uceConditionType.Items)
                    {
                        if (element.ConditionType == (ConditionType)item.DataValue)
                        {
                            uceConditionType.SelectedItem = item;
                            break;
                        }
                    }

                }
                else
                    ConditionExpression.Expression = null;
                
            }
        }
        #endregion

        #region Constructor
        /// <summary>
        ///  Initializes a new instance of the <see cref="SequenceFlowProperties"/> class.
        /// </summary>
        public SequenceFlowProperties()
        {
            InitializeComponent();
            // Hidden until the selection handler sees the Expression type chosen.
            ConditionExpression.Visible = false;
            ConditionExpression.TooltipText = Resources.UI.Controls.HelpAttributes.ConditionExpression;
            ConditionExpression.TextLabel = PrireNor.PM.Resources.General.PropertiesStrings.Condition;
            ConditionExpression.TooltipTitle = PrireNor.PM.Resources.General.PropertiesStrings.Condition;
        }
        #endregion

        #region Event Handling

        private void uceConditionType_SelectionChanged(object sender, EventArgs e)
        {
            if(uceConditionType.SelectedItem != null && (ConditionType)uceConditionType.SelectedItem.DataValue == ConditionType.Expression)
            {
                ConditionExpression.Visible = true;
            }
            else
            {
                ConditionExpression.Visible = false;
            }
        }

        #endregion

        #region Tooltips

        /// <summary>
        /// The tooltip takes the panel's two background colours so it matches the panel style.
        /// </summary>
        private void CreateTooltip(Control control, string textTitle, string text)
        {
            // Create the tooltip for the control
	        var tooltip = new HelpAttribute(text, ToolTipImage.Info, textTitle, panelEx.Style.BackColor1.Color, panelEx.Style.BackColor2.Color);
            ultraToolTipManager1.SetUltraToolTip(control, tooltip);
        }

        #endregion

        #region EventHandlers

        private void upbConditionType_MouseClick(object sender, MouseEventArgs e)
        {
            // The tooltip is attached to the clicked control itself, replacing any tooltip set on
            // an earlier click.
            CreateTooltip((Control) sender, PrireNor.PM.Resources.General.PropertiesStrings.ConditionType,
                          Resources.UI.Controls.HelpAttributes.ConditionTypeDescription);
        }
        #endregion
    }
}
#pragma warning restore 1591
