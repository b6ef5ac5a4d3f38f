/*
 * Returns the current local date and time, read anew on each evaluation.
 */
using System;

namespace Prirenor.oData.Core.Query.Actions.Evaluators.Functions
{
    internal class NowFunction : Function
    {
        internal override object Eval()
        {
            return DateTime.Now;
        }
    }
}
