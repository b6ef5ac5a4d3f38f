/*
 * True when every boolean in Argument is true, including an empty list.
 */
using System.Linq;

namespace Prirenor.oData.Core.Query.Actions.Evaluators.Functions
{
    internal class AllFunction : LambdaFunction
    {
        internal override object Eval()
        {
            return Argument.All(b => b);
        }
    }
}
