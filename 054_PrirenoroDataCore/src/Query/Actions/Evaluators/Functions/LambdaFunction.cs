/*
 * Base for Any and All: Argument holds one boolean result per element.
 */
using System.Collections.Generic;

namespace Prirenor.oData.Core.Query.Actions.Evaluators.Functions
{
    internal abstract class LambdaFunction : Function
    {
        internal List<bool> Argument { get; set; }
    }
}
