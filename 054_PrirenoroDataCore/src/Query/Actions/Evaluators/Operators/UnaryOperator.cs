/*
 * Base for one-operand operators. An array argument is evaluated element by element and yields
 * true if any element's result is true; other values go straight to the subclass's Evaluate. A
 * FormatException from either path becomes an invalid-argument error naming the concrete type.
 */
using System;
using System.Linq;
using Prirenor.oData.Core.Exceptions;
using Newtonsoft.Json.Linq;

namespace Prirenor.oData.Core.Query.Actions.Evaluators.Operators
{
    internal abstract class UnaryOperator : Operator
    {
        internal object Argument { get; set; }

        internal virtual bool SupportArrays { get { return true; } }

        internal override object Eval()
        {
            try
            {
                // Operators that set SupportArrays to false, such as NOT, stop here on any array
                // argument.
                if (!SupportArrays && Argument is JArray)
                {
                    throw new oDataEvaluationInvalidArgumentException(Argument,
                        "Unary operator [Arrays not supported]");
                }
                var argumentAsArray = (Argument as JArray);
                if (argumentAsArray != null)
                {
                    // Any stops at the first true result, and an empty array gives false. Each
                    // element goes through Eval(object), which overwrites Argument, so afterwards
                    // Argument holds the last element tried; each result must be a bool for the
                    // cast.
                    return argumentAsArray.Any(x => (bool) Eval(x));
                }
                return base.Eval();
            }
            catch (FormatException)
            {
                throw new oDataEvaluationInvalidArgumentException(Argument, GetType().Name);
            }
        }

        /// <summary>
        /// Replaces the stored Argument before evaluating, so each call leaves its own value behind
        /// on the instance.
        /// </summary>
        internal object Eval(object argument)
        {
            try
            {
                Argument = argument;
                return base.Eval();
            }
            catch (FormatException)
            {
                throw new oDataEvaluationInvalidArgumentException(Argument, GetType().Name);
            }
        }
    }
}
