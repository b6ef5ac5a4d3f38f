/*
 * True when at least one boolean in Argument is true; an empty list gives false.
 */
using System.Linq;

namespace Prirenor.oData.Core.Query.Actions.Evaluators.Functions
{
    internal class AnyFunction : LambdaFunction
    {
        internal override object Eval()
        {
            return Argument.Any(b => b);
        }
    }
}
