/*
 * Returns the month of Argument, from 1 to 12.
 */
namespace Prirenor.oData.Core.Query.Actions.Evaluators.Functions
{
    internal class MonthFunction : PartOfDateFunction
    {
        internal override object Eval()
        {
            return Argument.Month;
        }
    }
}
