/*
 * Returns only the millisecond part of Argument, an integer from 0 to 999.
 */
namespace Prirenor.oData.Core.Query.Actions.Evaluators.Functions
{
    internal class FractionalSecondsFunction : PartOfDateFunction
    {
        internal override object Eval()
        {
            return Argument.Millisecond;
        }
    }
}
