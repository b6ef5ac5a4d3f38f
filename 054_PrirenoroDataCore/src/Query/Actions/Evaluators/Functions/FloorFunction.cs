/*
 * Rounds Argument down to the nearest whole number, returned as a double.
 */
using System;

namespace Prirenor.oData.Core.Query.Actions.Evaluators.Functions
{
    internal class FloorFunction : BasicMathFunction
    {
        internal override object Eval()
        {
            return Math.Floor(Argument);
        }
    }
}
