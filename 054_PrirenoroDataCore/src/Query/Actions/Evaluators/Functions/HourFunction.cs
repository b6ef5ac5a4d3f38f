/*
 * Returns the hour of Argument, from 0 to 23.
 */
namespace Prirenor.oData.Core.Query.Actions.Evaluators.Functions
{
    internal class HourFunction : PartOfDateFunction
    {
        internal override object Eval()
        {
            return Argument.Hour;
        }
    }
}
