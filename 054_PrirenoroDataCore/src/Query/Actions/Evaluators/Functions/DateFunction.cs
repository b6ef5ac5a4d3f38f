/*
 * Returns the date part of Argument with its time set to midnight.
 */
namespace Prirenor.oData.Core.Query.Actions.Evaluators.Functions
{
    internal class DateFunction : PartOfDateFunction
    {
        internal override object Eval()
        {
            return Argument.Date;
        }
    }
}
