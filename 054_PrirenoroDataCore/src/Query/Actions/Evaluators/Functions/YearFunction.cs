/*
 * Returns the year component of Argument as an integer.
 */
namespace Prirenor.oData.Core.Query.Actions.Evaluators.Functions
{
    internal class YearFunction : PartOfDateFunction
    {
        internal override object Eval()
        {
            return Argument.Year;
        }
    }
}
