/*
 * Returns DateTime.MinValue, the earliest value a DateTime can hold.
 */
using System;

namespace Prirenor.oData.Core.Query.Actions.Evaluators.Functions
{
    internal class MinDateTimeFunction : Function
    {
        internal override object Eval()
        {
            return DateTime.MinValue;
        }
    }
}
