/*
 * Base for numeric functions that each read a single double from Argument.
 */
namespace Prirenor.oData.Core.Query.Actions.Evaluators.Functions
{
    internal abstract class BasicMathFunction : Function
    {
        internal double Argument;
    }
}
