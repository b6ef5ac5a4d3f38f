/*
 * Appends Argument to Variable; a null operand joins as empty text.
 */
namespace Prirenor.oData.Core.Query.Actions.Evaluators.Functions
{
    internal class ConcatFunction : BasicStringFunction
    {
        internal override object Eval()
        {
            return Variable + Argument;
        }
    }
}
