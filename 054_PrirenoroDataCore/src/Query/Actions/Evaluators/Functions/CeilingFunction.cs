/*
 * Rounds Argument up to the nearest whole number, returned as a double.
 */
using System;

namespace Prirenor.oData.Core.Query.Actions.Evaluators.Functions
{
    internal class CeilingFunction : BasicMathFunction
    {
        internal override object Eval()
        {
            return Math.Ceiling(Argument);
        }
    }
}
