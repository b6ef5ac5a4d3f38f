/*
 * Returns DateTime.MaxValue, the latest value a DateTime can hold.
 */
using System;

namespace Prirenor.oData.Core.Query.Actions.Evaluators.Functions
{
    internal class MaxDateTimeFunction : Function
    {
        internal override object Eval()
        {
            return DateTime.MaxValue;
        }
    }
}
