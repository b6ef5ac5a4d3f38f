/*
 * Decides whether two evaluated filter values are equal. When the left side is a JSON array, it
 * decides whether any element equals the right side. EvalArgs goes from emptiness checks through
 * date, string, bool and numeric comparisons, and any exception inside counts as not equal.
 * NotEqualsOperator reuses EvalArgs.
 */
using System;
using System.Linq;
using Prirenor.oData.Core.Exceptions;
using Prirenor.oData.Core.Query.Actions.Evaluators.Operators;
using Prirenor.oData.Core.Query.Actions.Parsers.Elements;
using Newtonsoft.Json.Linq;

namespace Prirenor.oData.Core.Query.Actions.Evaluators.FilterOperators
{
    class EqualsOperator : BinaryOperator
    {
        internal bool EvalArgs(object arg, object argument2)
        {
            try
            {
                if (arg == null && argument2 == null)
                {
                    return true;
                }
                // Convert.ToString turns null into an empty string, so null and "" compare equal
                // here, before the one-sided null check runs.
                if (Convert.ToString(arg).Equals("") && Convert.ToString(argument2).Equals(""))
                {
                    return true;
                }
                if (arg == null || argument2 == null)
                {
                    return false;
                }
                if (arg.ToString() == String.Empty && argument2.ToString() == String.Empty)
                {
                    return true;
                }
                if (arg.ToString() == String.Empty || argument2.ToString() == String.Empty)
                {
                    return false;
                }

                if (arg is DateTime || argument2 is DateTime || arg is TimeSpan || argument2 is TimeSpan)
                {
                    // If either side fails to parse as a date, the comparison falls through to the
                    // string and later checks instead of returning.
                    try
                    {
                        return Convert.ToDateTime(arg.ToString()) == Convert.ToDateTime(argument2.ToString());
                    }
                    catch
                    {
                    }
                }

                if (arg is String || argument2 is String)
                {
                    // A string against anything compares both texts case-insensitively, so ABC
                    // equals abc and "5" equals 5.
                    return arg.ToString().Equals(argument2.ToString(), StringComparison.InvariantCultureIgnoreCase);
                }
                if (arg is bool || argument2 is bool)
                {
                    return Convert.ToBoolean(arg) == Convert.ToBoolean(argument2);
                }
                if (AreNumeric(arg, argument2))
                {
                    return Convert.ToDouble(arg).Equals(Convert.ToDouble(argument2));
                }
                
                return arg.Equals(argument2);
            }
            catch
            {
                return false;
            }
        }

        protected override object Evaluate()
        {
            if (Argument1 is JArray)
            {
                return ((JArray) Argument1).Any(x => EvalArgs(x, Argument2));
            }
            return EvalArgs(Argument1, Argument2);
        }
    }
}
