/*
 * Base for evaluator functions; Unquote trims double quotes and then single quotes from both ends
 * of a value.
 */
namespace Prirenor.oData.Core.Query.Actions.Evaluators.Functions
{
    internal abstract class Function
    {
        internal abstract object Eval();

        protected static string Unquote(string value)
        {
            return value.Trim('\"').Trim('\'');
        }
    }
}
