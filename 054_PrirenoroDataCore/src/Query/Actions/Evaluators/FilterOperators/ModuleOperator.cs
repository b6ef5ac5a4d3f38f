/*
 * Computes the remainder of two numbers, in Int64 when either side is a long and in double when
 * either is a double. Any other pair throws.
 */
using System;
using Prirenor.oData.Core.Exceptions;
using Prirenor.oData.Core.Query.Actions.Evaluators.Operators;

namespace Prirenor.oData.Core.Query.Actions.Evaluators.FilterOperators
{
    class ModuleOperator : BinaryOperator
    {
        internal override bool SupportArrays
        {
            get { return false; }
        }

        protected override object Evaluate()
        {
            if (Argument1 is long || Argument2 is long)
            {
                // The result takes the dividend's sign, so -7L % 3 gives -1. A zero long divisor
                // throws DivideByZeroException, while a zero double divisor gives NaN.
                return Convert.ToInt64(Argument1) % Convert.ToInt64(Argument2);
            }
            if (Argument1 is double || Argument2 is double)
            {
                return Convert.ToDouble(Argument1) % Convert.ToDouble(Argument2);
            }
            throw new oDataEvaluationInvalidArgumentException(Argument1, Argument2, "Mod");
        }
    }
}
