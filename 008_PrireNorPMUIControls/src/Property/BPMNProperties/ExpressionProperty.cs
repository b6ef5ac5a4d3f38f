/*
 * Shows a labelled view of an Expression's text with a button that edits it in an ExpressionEditor
 * dialog and a help picture that shows a tooltip. The Expression property and the dialog both keep
 * the expression in the expression field and write its text lines into the content label joined by
 * newlines. TooltipTitle and TooltipText are only stored here and are read when the help picture
 * is clicked.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using PrireNor.PM.BusinessEntities.BPMN20;
using DevComponents.DotNetBar;
using PrireNor.PM.Resources.UI.Controls;
using Infragistics.Win;
using PrireNor.PM.UI.Controls.Common;
using Infragistics.Win.UltraWinToolTip;

namespace PrireNor.PM.UI.Controls.Property.BPMNProperties
{
    public partial class ExpressionProperty : UserControl
    {

        #region Properties

        public String TextLabel
        {
            set { ulExpression.Text = value; }
        }

        public Expression Expression
        {
            get
            {
                return this.expression;
            }
            set
            {
                // Null clears both the stored expression and the label.
                if (value == null)
                {
                    ulContentExpression.Text = String.Empty;
                    this.expression = null;
                }
                else
                {
                    this.expression = value;
                    string exp = String.Empty;
                    // Text lines are joined with newlines; e.g. lines "a > 1" and "b < 2" show as
                    // two lines in the label, and null Text leaves the label empty.
                    if (value.Text != null)
                        exp = String.Join("\n", value.Text);
                    ulContentExpression.Text = exp;
                }
            }
        }

        public String TooltipTitle 
        {
            set { this.tooltipTitle = value; }
        }

        public String TooltipText
        {
            set { this.tooltipDescription = value; }
        }

        #endregion

        #region Constructors

        public ExpressionProperty()
        {
            this.InitializeComponent();
            this.ulContentExpression.BorderType = eBorderType.Sunken;
        }

        #endregion

        #region Events Handlers

        /// <summary>
        /// Handle the button click
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnExpression_Click(object sender, EventArgs e)
        {
            // The editor is filled from the current expression, or from a new empty Expression
            // when none is set, and shown inside a fixed, non-maximizable ControlDialog.
            using (ExpressionEditor editExpression = new ExpressionEditor())
            {
                // Current Expression 
                Expression currentExpression;
                if (this.expression == null)
                {
                    currentExpression = new Expression();
                }
                else
                {
                    currentExpression = this.expression;
                }
                editExpression.setExpression(currentExpression);
                using (PrireNor.PM.UI.Controls.Common.ControlDialog cd = new PrireNor.PM.UI.Controls.Common.ControlDialog())
                {
                    cd.Text = PrireNor.PM.Resources.UI.Controls.CaptionStrings.ElementProperties_EditExpression;
                    cd.Control = editExpression;
                    cd.MaximizeBox = false;
                    cd.FormBorderStyle = FormBorderStyle.FixedDialog;

                    // Only OK changes anything: the editor result replaces the stored expression
                    // and the label is rebuilt as in the Expression setter; closing any other way
                    // keeps both as they were.
                    if (cd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        this.expression = editExpression.getExpression(this.expression);
                        string exp = String.Empty;
                        if (expression.Text != null)
                            exp = String.Join("\n", expression.Text);
                        ulContentExpression.Text = exp;
                    }
                }
            }
        }

        private String ShortText(string text)
        {
            if (text != null)
            {
                if (text.Length > 50)
                {
                    text = text.Substring(0, 49);
                }
                if (text.Length <= 50)
                    if (text.Contains("\n"))
                    {
                        string[] lines = text.Split('\n');
                        if (lines.Length > 0)
                            text = lines[0];
                    }
            }
            return text = text + " ...";
        }

        /// <summary>
        /// The tooltip takes the panel's two background colours, so it matches the control's own
        /// colouring.
        /// </summary>
        private void CreateTooltip(Control control, string textTitle, string text)
        {
            HelpAttribute tooltip = new HelpAttribute(
                                text,
                                ToolTipImage.Info,
                                textTitle
                                , this.panelEx.Style.BackColor1.Color
                                , this.panelEx.Style.BackColor2.Color);

            this.ultraToolTipManager1.SetUltraToolTip(control, tooltip);
        }

        #endregion

        #region Events

        /// <summary>
        /// Uses the title and text current at click time, so setting TooltipTitle or TooltipText
        /// later takes effect on the next click.
        /// </summary>
        private void upbExpression_MouseClick(object sender, MouseEventArgs e)
        {
            this.CreateTooltip((Control)sender, this.tooltipTitle, this.tooltipDescription);
        }

        #endregion

    }
}
