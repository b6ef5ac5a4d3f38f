/*
 * Logical negation that rejects arrays and turns any conversion failure into a NOT-specific error.
 */
using Prirenor.oData.Core.Exceptions;

namespace Prirenor.oData.Core.Query.Actions.Evaluators.Operators
{
    /// <summary>
    /// Not operator.
    /// </summary>
    internal class NotOperator : UnaryOperator
    {
        internal override bool SupportArrays
        {
            get { return false; }
        }

        protected override object Evaluate()
        {
            try
            {
                // Convert.ToBoolean reads null as false, so null gives true; a text value other
                // than true or false fails here, before UnaryOperator's FormatException handler.
                return !System.Convert.ToBoolean(Argument);
            }
            catch
            {
                throw new oDataEvaluationLogicOperatorWithNoBooleanParametersException("NOT", Argument);
            }
        }
    }
}
