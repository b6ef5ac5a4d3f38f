/*
 * Returns the time of day of Argument, as a TimeSpan measured from midnight.
 */
namespace Prirenor.oData.Core.Query.Actions.Evaluators.Functions
{
    internal class TimeFunction : PartOfDateFunction
    {
        internal override object Eval()
        {
            return Argument.TimeOfDay;
        }
    }
}
