/*
 * Builds the function object for a filter function call and fills its inputs from the evaluated
 * arguments by position, not by key. GetFunction picks the class by function type, and
 * GetParameter converts each positional value to the property's type. The order in which the
 * caller added parameters therefore decides where each value lands. The caller then calls Eval on
 * the returned object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Prirenor.oData.Core.Exceptions;
using Prirenor.oData.Core.Query.Actions.Evaluators.Functions;
using Prirenor.oData.Core.Query.Actions.Parsers;
using Prirenor.oData.Core.Query.Actions.Parsers.Elements;

namespace Prirenor.oData.Core.Query.Actions.Evaluators
{
    class FunctionEvaluatorFactory
    {
        public static Function GetFunction(FunctionType type, FunctionParameters parameterSet)
        {
            // Only the values are used, not the keys built by the caller. Position 0 is the first
            // argument and position 1 the second.
            var parameters = parameterSet.Values.ToArray();
            switch (type)
            {
                // String functions
                case FunctionType.CONTAINS:
                    // Two-argument string functions take the subject at position 0 and the other
                    // operand at position 1, both converted with ToString.
                    return new ContainsFunction { Variable = GetParameter<string>(parameters, 0), Argument = GetParameter<string>(parameters, 1) };
                case FunctionType.STARTSWITH:
                    return new StartsWithFunction { Variable = GetParameter<string>(parameters, 0), Argument = GetParameter<string>(parameters, 1) };
                case FunctionType.ENDSWITH:
                    return new EndsWithFunction { Variable = GetParameter<string>(parameters, 0), Argument = GetParameter<string>(parameters, 1) };
                case FunctionType.LENGTH:
                    return new LengthFunction { Variable = GetParameter<string>(parameters, 0) };
                case FunctionType.INDEXOF:
                    return new IndexOfFunction { Variable = GetParameter<string>(parameters, 0), Argument = GetParameter<string>(parameters, 1) };
                case FunctionType.SUBSTRING:
                    // SUBSTRING reads only a start index. Its value goes through text and
                    // Convert.ToInt32, so 2 works but 2.5 throws FormatException.
                    return new SubstringFunction { Variable = GetParameter<string>(parameters, 0), Index = GetParameter<int>(parameters, 1) };
                case FunctionType.TOLOWER:
                    return new ToLowerFunction { Variable = GetParameter<string>(parameters, 0) };
                case FunctionType.TOUPPER:
                    return new ToUpperFunction { Variable = GetParameter<string>(parameters, 0) };
                case FunctionType.TRIM:
                    return new TrimFunction { Variable = GetParameter<string>(parameters, 0) };
                case FunctionType.CONCAT:
                    return new ConcatFunction { Variable = GetParameter<string>(parameters, 0), Argument = GetParameter<string>(parameters, 1) };
                // DateTime functions
                case FunctionType.YEAR:
                    // Date-part functions read one value through Convert.ToDateTime, so a string
                    // argument is parsed with the current culture.
                    return new YearFunction { Argument = GetParameter<DateTime>(parameters, 0) };
                case FunctionType.MONTH:
                    return new MonthFunction { Argument = GetParameter<DateTime>(parameters, 0) };
                case FunctionType.DAY:
                    return new DayFunction { Argument = GetParameter<DateTime>(parameters, 0) };
                case FunctionType.HOUR:
                    return new HourFunction { Argument = GetParameter<DateTime>(parameters, 0) };
                case FunctionType.MINUTE:
                    return new MinuteFunction { Argument = GetParameter<DateTime>(parameters, 0) };
                case FunctionType.SECOND:
                    return new SecondFunction { Argument = GetParameter<DateTime>(parameters, 0) };
                case FunctionType.FRACTIONALSECONDS:
                    return new FractionalSecondsFunction { Argument = GetParameter<DateTime>(parameters, 0) };
                case FunctionType.DATE:
                    return new DateFunction { Argument = GetParameter<DateTime>(parameters, 0) };
                case FunctionType.TIME:
                    return new TimeFunction { Argument = GetParameter<DateTime>(parameters, 0) };
                case FunctionType.NOW:
                    // NOW, MINDATETIME and MAXDATETIME take no parameters, so any supplied values
                    // are ignored.
                    return new NowFunction();
                case FunctionType.MINDATETIME:
                    return new MinDateTimeFunction();
                case FunctionType.MAXDATETIME:
                    return new MaxDateTimeFunction();
                // Math functions
                case FunctionType.ROUND:
                    return new RoundFunction { Argument = GetParameter<Double>(parameters, 0) };
                case FunctionType.FLOOR:
                    return new FloorFunction { Argument = GetParameter<Double>(parameters, 0) };
                case FunctionType.CEILING:
                    return new CeilingFunction { Argument = GetParameter<Double>(parameters, 0) };
                // Lambda functions
                case FunctionType.ANY:
                    // ANY and ALL read the List<bool> that EvalLambdaFunction stores as its only
                    // parameter. GetParameter passes it through its plain-cast branch.
                    return new AnyFunction { Argument = GetParameter<List<bool>>(parameters, 0) };
                case FunctionType.ALL:
                    return new AllFunction { Argument = GetParameter<List<bool>>(parameters, 0) };
                // An unknown function type gives null instead of throwing.
                default:
                    return null;
            }
        }

        /// <summary>
        /// A missing position yields default(T): null for string, 0 for int and DateTime.MinValue
        /// for DateTime, so SUBSTRING without an index starts at 0. A null value at a present
        /// position throws NullReferenceException in the string, int, bool and double branches.
        /// </summary>
        private static T GetParameter<T>(object[] parameters, int index)
        {
            if (index >= parameters.Length)
            {
                return default(T);
            }
            object param;
            if (typeof(T) == typeof(string))
            {
                param = parameters[index].ToString();
            }
            else if (typeof(T) == typeof(int))
            {
                param = Convert.ToInt32(parameters[index].ToString());
            }
            else if (typeof(T) == typeof(bool))
            {
                param = Convert.ToBoolean(parameters[index].ToString());
            }
            else if (typeof(T) == typeof(double))
            {
                param = Convert.ToDouble(parameters[index].ToString());
            }
            else if (typeof(T) == typeof(DateTime))
            {
                // Unlike the other branches, this converts the raw value directly, and
                // Convert.ToDateTime of null gives DateTime.MinValue.
                param = Convert.ToDateTime(parameters[index]);
            }
            else
            {
                // Any other T, such as List<bool>, gets a plain cast that throws
                // InvalidCastException when the stored value has another type.
                param = parameters[index];
            }
            return (T)param;
        }
    }
}
