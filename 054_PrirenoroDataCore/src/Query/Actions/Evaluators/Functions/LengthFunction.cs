/*
 * Returns the character count of Variable; Argument is not used.
 */
namespace Prirenor.oData.Core.Query.Actions.Evaluators.Functions
{
    internal class LengthFunction : BasicStringFunction
    {
        internal override object Eval()
        {
            return Variable.Length;
        }
    }
}
