/*
 * Case-insensitive test whether Variable starts with Argument, after stripping surrounding quotes
 * from Argument.
 */
namespace Prirenor.oData.Core.Query.Actions.Evaluators.Functions
{
    internal class StartsWithFunction : BasicStringFunction
    {
        internal override object Eval()
        {
            return Variable.ToLower().StartsWith(Unquote(Argument).ToLower());
        }
    }
}
