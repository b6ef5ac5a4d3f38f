/*
 * Root of all operators: Eval delegates to the subclass's Evaluate, and AreNumeric is true if
 * either argument is a double or a long.
 */
namespace Prirenor.oData.Core.Query.Actions.Evaluators.Operators
{
    internal abstract class Operator
    {
        internal virtual object Eval()
        {
            return Evaluate();
        }

        protected abstract object Evaluate();

        protected static bool AreNumeric(object argument1, object argument2)
        {
            return argument1 is double || argument2 is double ||
                   argument1 is long || argument2 is long;
        }
    }
}
