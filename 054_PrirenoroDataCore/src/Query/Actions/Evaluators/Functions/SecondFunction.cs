/*
 * Returns the seconds of Argument, from 0 to 59.
 */
namespace Prirenor.oData.Core.Query.Actions.Evaluators.Functions
{
    internal class SecondFunction : PartOfDateFunction
    {
        internal override object Eval()
        {
            return Argument.Second;
        }
    }
}
