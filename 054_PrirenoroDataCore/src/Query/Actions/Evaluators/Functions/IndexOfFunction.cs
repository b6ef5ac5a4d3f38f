/*
 * Case-insensitive position of the unquoted Argument within Variable, or -1 when it is absent.
 */
namespace Prirenor.oData.Core.Query.Actions.Evaluators.Functions
{
    internal class IndexOfFunction : BasicStringFunction
    {
        internal override object Eval()
        {
            return Variable.ToLower().IndexOf(Unquote(Argument).ToLower());
        }
    }
}
