/*
 * Tests Argument1 >= Argument2. Both are compared as doubles when AreNumeric accepts them, or as
 * dates when either is a DateTime or TimeSpan. Anything else throws.
 */
using System;
using Prirenor.oData.Core.Exceptions;
using Prirenor.oData.Core.Query.Actions.Evaluators.Operators;

namespace Prirenor.oData.Core.Query.Actions.Evaluators.FilterOperators
{
    class GreaterEqualsOperator : BinaryOperator
    {
        protected override object Evaluate()
        {
            if (AreNumeric(Argument1, Argument2))
            {
                return Convert.ToDouble(Argument1) >= Convert.ToDouble(Argument2);
            }
            if (Argument1 is DateTime || Argument2 is DateTime || Argument1 is TimeSpan || Argument2 is TimeSpan)
            {
                // Both sides are parsed from their text, so a TimeSpan of 01:30:00 becomes that
                // time on the current date.
                return Convert.ToDateTime(Argument1.ToString()) >= Convert.ToDateTime(Argument2.ToString());
            }
            throw new oDataEvaluationInvalidArgumentException(Argument1, Argument2, "Greater Equals");
        }
    }
}
