/*
 * Case-insensitive test whether Variable contains Argument, after Unquote strips quotes from
 * Argument.
 */
namespace Prirenor.oData.Core.Query.Actions.Evaluators.Functions
{
    internal class ContainsFunction : BasicStringFunction
    {
        internal override object Eval()
        {
            return Variable.ToLower().Contains(Unquote(Argument).ToLower());
        }
    }
}
