/*
 * Returns Variable without leading or trailing whitespace.
 */
namespace Prirenor.oData.Core.Query.Actions.Evaluators.Functions
{
    internal class TrimFunction : BasicStringFunction
    {
        internal override object Eval()
        {
            return Variable.Trim();
        }
    }
}
