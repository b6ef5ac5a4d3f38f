/*
 * Returns the minute of Argument, from 0 to 59.
 */
namespace Prirenor.oData.Core.Query.Actions.Evaluators.Functions
{
    internal class MinuteFunction : PartOfDateFunction
    {
        internal override object Eval()
        {
            return Argument.Minute;
        }
    }
}
