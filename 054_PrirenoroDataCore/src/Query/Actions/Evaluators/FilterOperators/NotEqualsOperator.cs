/*
 * Negates EqualsOperator's comparison. For an array on the left, the result is true only when no
 * element equals the right side, so an empty array gives true.
 */
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Prirenor.oData.Core.Query.Actions.Evaluators.FilterOperators
{
    class NotEqualsOperator : EqualsOperator
    {
        protected override object Evaluate()
        {
            if (Argument1 is JArray)
            {
                return ((JArray)Argument1).All(x => !EvalArgs(x, Argument2));
            }
            return !EvalArgs(Argument1, Argument2);
        }
    }
}
