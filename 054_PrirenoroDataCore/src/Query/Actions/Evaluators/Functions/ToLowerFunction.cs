/*
 * Returns Variable in lower case using the current culture; Argument is ignored.
 */
namespace Prirenor.oData.Core.Query.Actions.Evaluators.Functions
{
    internal class ToLowerFunction : BasicStringFunction
    {
        internal override object Eval()
        {
            return Variable.ToLower();
        }
    }
}
