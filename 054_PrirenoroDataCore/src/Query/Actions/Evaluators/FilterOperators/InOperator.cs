/*
 * Tests whether the left value appears in a literal list. The list arrives as the unevaluated
 * parse element, not as a value. An array on the left matches when any of its items is in the
 * list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Prirenor.oData.Core.Query.Actions.Evaluators.Operators;
using Prirenor.oData.Core.Query.Actions.Parsers.Elements;
using Newtonsoft.Json.Linq;

namespace Prirenor.oData.Core.Query.Actions.Evaluators.FilterOperators
{
    class InOperator : BinaryOperator
    {
        protected override object Evaluate()
        {
            if (Argument1 is JArray)
            {
                return ((JArray)Argument1).Any(x => EvalArgs(x, Argument2));
            }
            return EvalArgs(Argument1, Argument2);
        }

        /// <summary>
        /// arg must be a JValue, or the cast throws. Dates match through Convert.ToDateTime on each
        /// listed value. Everything else matches by exact, case-sensitive text, and a null value
        /// never matches.
        /// </summary>
        private bool EvalArgs(object arg, object argument2)
        {
            var values = new List<object>();
            var argument1_value = ((JValue)arg).Value;
            GetObjectArray((Element<Filter>)argument2, values);
            object value;
            if (argument1_value is DateTime)
            {
                value = values.FirstOrDefault(v => Convert.ToDateTime(v) == Convert.ToDateTime(argument1_value));
            }
            else
            {
                value = argument1_value == null ? null : values.FirstOrDefault(v => v.ToString() == argument1_value.ToString());
            }
            return value != null;
        }

        /// <summary>
        /// Takes constants from Children[0], recursing when it has children of its own, and from
        /// Children[2], skipping Children[1]. If Children[0] holds 1 and 2 and Children[2] holds 3,
        /// the values come out as 1, 2, 3.
        /// </summary>
        private void GetObjectArray(Element<Filter> argument2, List<object> values)
        {
            if (argument2.Children == null)
            {
                values.Add(((ConstantElement<Filter>)argument2).Value);
                return;
            }
            if (argument2.Children[0].Children != null)
            {
                GetObjectArray(argument2.Children[0], values);
            }
            else
            {
                values.Add(((ConstantElement<Filter>)argument2.Children[0]).Value);
            }
            values.Add(((ConstantElement<Filter>)argument2.Children[2]).Value);
        }
    }
}
