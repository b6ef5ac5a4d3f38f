/*
 * Returns Variable in upper case using the current culture; Argument is ignored.
 */
namespace Prirenor.oData.Core.Query.Actions.Evaluators.Functions
{
    internal class ToUpperFunction : BasicStringFunction
    {
        internal override object Eval()
        {
            return Variable.ToUpper();
        }
    }
}
