/*
 * Case-insensitive test whether Variable ends with Argument, after stripping quotes from Argument.
 */
namespace Prirenor.oData.Core.Query.Actions.Evaluators.Functions
{
    internal class EndsWithFunction : BasicStringFunction
    {
        internal override object Eval()
        {
            return Variable.ToLower().EndsWith(Unquote(Argument).ToLower());
        }
    }
}
