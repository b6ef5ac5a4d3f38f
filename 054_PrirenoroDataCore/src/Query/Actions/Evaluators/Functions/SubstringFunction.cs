/*
 * Returns Variable from the zero-based Index to its end, so "hello" with Index 2 gives "llo";
 * Argument is ignored.
 */
using System;

namespace Prirenor.oData.Core.Query.Actions.Evaluators.Functions
{
    internal class SubstringFunction : BasicStringFunction
    {
        internal int Index { get; set; }

        internal override object Eval()
        {
            return Variable.Substring(Index);
        }
    }
}
