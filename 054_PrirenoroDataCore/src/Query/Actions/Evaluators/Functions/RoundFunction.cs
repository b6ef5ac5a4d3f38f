/*
 * Rounds Argument with Math.Round's default to-even rule, so 2.5 gives 2 and 3.5 gives 4.
 */
using System;

namespace Prirenor.oData.Core.Query.Actions.Evaluators.Functions
{
    internal class RoundFunction : BasicMathFunction
    {
        internal override object Eval()
        {
            return Math.Round(Argument);
        }
    }
}
