/*
 * Returns the day of the month, 1 to 31, from Argument.
 */
namespace Prirenor.oData.Core.Query.Actions.Evaluators.Functions
{
    internal class DayFunction : PartOfDateFunction
    {
        internal override object Eval()
        {
            return Argument.Day;
        }
    }
}
