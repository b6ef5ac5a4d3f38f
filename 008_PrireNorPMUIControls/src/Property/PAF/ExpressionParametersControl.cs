/*
 * Edits an expression parameter as free text, returning a new ExpressionParameter on each read,
 * with empty text meaning no value.
 */
using System.Windows.Forms;
using Prirenor.PM.BusinessEntities.PAF;

namespace PrireNor.PM.UI.Controls.Property.PAF
{
    public partial class ExpressionParametersControl : ParameterValueUserControl
    {
        public ExpressionParametersControl()
        {
            InitializeComponent();
        }

        #region Public methods

        public override void Clean()
        {
            uteExpression.Text = string.Empty;
        }

        public override ParameterValue GetParameterValue()
        {
            ExpressionParameter expressionParameter = null;
            string expressionParameterText = uteExpression.Text;
            // An empty box, as after Clean, returns null instead of a parameter with empty text.
            if (!string.IsNullOrEmpty(expressionParameterText))
            {
                expressionParameter = new ExpressionParameter();
                expressionParameter.Value = expressionParameterText;
            }

            return expressionParameter;
        }

        public override void SetParameterValue(ParameterValue parameterValue)
        {
            ExpressionParameter expressionParameter = parameterValue as ExpressionParameter;

            // A null or non-expression value leaves the previous text in the editor.
            if (expressionParameter != null)
            {
                uteExpression.Text = expressionParameter.Value;
            }
        }
        #endregion
    }
}
