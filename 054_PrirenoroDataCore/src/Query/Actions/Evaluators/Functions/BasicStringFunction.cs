/*
 * Base for string functions: Variable holds the value worked on, and Argument holds a second
 * operand some subclasses use.
 */
namespace Prirenor.oData.Core.Query.Actions.Evaluators.Functions
{
    internal abstract class BasicStringFunction : Function
    {
        internal string Variable { get; set; }
        internal string Argument { get; set; }
    }
}
