/*
 * Base for two-operand operators. Eval screens the operands, sends any array operand to
 * Eval(object, object), and otherwise runs the subclass's Evaluate. A FormatException from either
 * path becomes an invalid-argument error naming the concrete operator type.
 */
using System;
using Prirenor.oData.Core.Exceptions;
using Newtonsoft.Json.Linq;

namespace Prirenor.oData.Core.Query.Actions.Evaluators.Operators
{
    internal abstract class BinaryOperator : Operator
    {
        internal object Argument1 { get; set; }
        internal object Argument2 { get; set; }

        internal virtual bool SupportArrays { get { return true; }}

        internal override object Eval()
        {
            try
            {
                // A null left operand makes every binary operator return false before any array
                // check or Evaluate runs; a null right operand gets no such shortcut.
                if (Argument1 == null)
                {
                    return false;
                }
                if (!SupportArrays)
                {
                    if (Argument1 is JArray || Argument2 is JArray)
                    {
                        throw new oDataEvaluationInvalidArgumentException(Argument1, Argument2,
                            "Binary operator [Arrays not supported]");
                    }
                }
                // Two arrays are rejected even when SupportArrays is true.
                if (Argument1 is JArray && Argument2 is JArray)
                {
                    throw new oDataEvaluationInvalidArgumentException(Argument1, Argument2,
                        "Binary operator [Comparing Two arrays]");
                }
                var argumentAsArray = Argument1 is JArray
                    ? Argument1 as JArray
                    : (Argument2 is JArray ? (JArray) Argument2 : null);
                if (argumentAsArray != null)
                {
                    // The array always goes first, because eq, ne and in fan out over an array
                    // in Argument1 only; the other operators reject arrays whatever their side.
                    var argumentNotArray = Argument1 is JArray ? Argument2 : Argument1;
                    return Eval(argumentAsArray, argumentNotArray);
                }
                return base.Eval();
            }
            catch (FormatException)
            {
                throw new oDataEvaluationInvalidArgumentException(Argument1, Argument2, GetType().Name);
            }
        }

        /// <summary>
        /// Overwrites the stored operands before evaluating. After the array branch calls it,
        /// Argument1 holds the array and Argument2 holds the other value, even if they arrived the
        /// other way round, and the instance keeps that pair afterwards.
        /// </summary>
        internal object Eval(object argument1, object argument2)
        {
            try
            {
                Argument1 = argument1;
                Argument2 = argument2;
                return base.Eval();
            }
            catch (FormatException)
            {
                throw new oDataEvaluationInvalidArgumentException(Argument1, Argument2, GetType().Name);
            }
        }
    }
}
