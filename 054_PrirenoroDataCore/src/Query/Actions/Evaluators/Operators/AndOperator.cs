/*
 * ANDs two already-evaluated arguments through Convert.ToBoolean, where null is false and strings
 * must read true or false. A failed conversion is rethrown as the logic-operator exception, but
 * And(false, "xyz") returns false because && skips the second conversion.
 */
using System;
using Prirenor.oData.Core.Exceptions;

namespace Prirenor.oData.Core.Query.Actions.Evaluators.Operators
{
    class AndOperator : BinaryOperator
    {
        internal override bool SupportArrays
        {
            get { return false; }
        }

        protected override object Evaluate()
        {
            try
            {
                return Convert.ToBoolean(Argument1) && Convert.ToBoolean(Argument2);
            }
            catch
            {
                throw new oDataEvaluationLogicOperatorWithNoBooleanParametersException("AND", Argument1, Argument2);
            }
        }
    }
}
