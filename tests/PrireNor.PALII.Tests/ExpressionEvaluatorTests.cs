/*
 * Tests the PAL expression evaluator directly and through BAPropertyUtils, which applies an
 * expression to each item of a collection or to a bracketed path step. Eval parses first, because
 * only then are the expression's variable literals known. It then gives a value to each variable
 * whose name appears among the name/value pairs, and any variable not named there keeps no value.
 * Row provides collection items whose attributes are read by path from a hashtable.
 */
using System;
using System.Collections;
using PrireNor.PAL;
using PrireNor.PAL.BeanUtils;
using PrireNor.PAL.ExpressionEvaluator.Element.Literals;
using PrireNor.PAL.ExpressionEvaluator.Exception;
using PrireNor.Web.Interfaces.PAL;
using Xunit;

namespace PrireNor.PALII.Tests
{
    /// <summary>
    /// The PAL expression evaluator, called as the program calls it: parse the expression,
    /// give each variable its value, evaluate.
    /// </summary>
    public class ExpressionEvaluatorTests
    {
        private static object Eval(string expression, params object[] variables)
        {
            var evaluator = new global::PrireNor.PAL.ExpressionEvaluator.ExpressionEvaluator();
            evaluator.parseExpression(expression);
            // Every pair is checked for every variable, so argument order doesn't matter and pairs
            // for names the expression doesn't use are ignored.
            foreach (VariableLiteral variable in evaluator.getVariableLiterals())
            {
                for (int i = 0; i < variables.Length; i += 2)
                {
                    if (variable.getName() == (string)variables[i])
                        variable.setInternalValue(variables[i + 1]);
                }
            }
            return evaluator.evalExpression();
        }

        [Fact]
        public void Evaluates_arithmetic_comparisons_like_and_in()
        {
            // Precedence and real division: (2 + 3) * 4 is 20, 10 / 4 is 2.5, and 20 - 2.5 is
            // 17.5.
            Assert.Equal(17.5, Eval("(2 + 3) * 4 - 10 / 4"));
            // amount 50 doubled is 100, which satisfies >=, and ABcdXYz matches ab% only when case
            // is ignored.
            Assert.Equal(true, Eval("amount * 2 >= 100 && status = 'OPEN' && name LIKE 'ab%' && code IN (1, 2, 3)",
                "amount", 50, "status", "OPEN", "name", "ABcdXYz", "code", 2));
            // Both operands are false: 5 is not in the list and 50 is not below 10.
            Assert.Equal(false, Eval("code IN (1, 2, 3) || amount < 10", "code", 5, "amount", 50));
        }

        /// <summary>
        /// A row of a collection: its attributes are read by xpath.
        /// </summary>
        private class Row : EmptyXPathable, IXPathable
        {
            private readonly Hashtable values = new Hashtable();

            public Row(string name, int amount)
            {
                values["name"] = name;
                values["amount"] = amount;
            }

            public Row(string name, ArrayList items)
            {
                values["name"] = name;
                values["items"] = items;
            }

            /// <summary>
            /// Because Row lists IXPathable again, these hiding methods, not the base class's,
            /// implement the interface when the utilities call through it.
            /// </summary>
            public new object getXPath(string path)
            {
                return values[path];
            }

            public new object GetPropertyValue(string propertyName)
            {
                return values[propertyName];
            }
        }

        [Fact]
        public void Filters_a_collection_with_the_expression_on_each_item()
        {
            var rows = new ArrayList { new Row("Alpha", 5), new Row("Beta", 50), new Row("alpine", 500) };

            // Alpha and alpine both match al% ignoring case, but Alpha's amount 5 fails > 10 and
            // Beta fails the LIKE, which leaves only alpine.
            ArrayList result = BAPropertyUtils.filterCollection(rows, "name LIKE 'al%' && amount > 10");

            Assert.Equal(new object[] { rows[2] }, result.ToArray());
        }

        [Fact]
        public void A_path_step_with_a_filter_keeps_the_matching_items()
        {
            var big = new Row("Beta", 50);
            var order = new Row("Order", new ArrayList { new Row("Alpha", 5), big });

            var items = (ArrayList)BAPropertyUtils.getPropertyXPath(order, "items[amount > 10]");
            // Both items pass amount > 1, with 5 and 50, and the trailing .name step is then
            // applied to each kept item.
            var names = (ArrayList)BAPropertyUtils.getPropertyXPath(order, "items[amount > 1].name");

            Assert.Equal(new object[] { big }, items.ToArray());
            Assert.Equal(new object[] { "Alpha", "Beta" }, names.ToArray());
        }

        [Theory]
        [InlineData("10 - 4 - 3", 3)]
        [InlineData("8 / 4 / 2", 1)]
        [InlineData("2 - 3 + 4", 3)]
        [InlineData("-2 + 3 * (4 - 1)", 7)]
        [InlineData("2 * -3", -6)]
        [InlineData("(-2 + 5) * 2", 6)]
        [InlineData("4.35 + 0", 4.35)]
        [InlineData("300000000.5 - 0.5", 300000000)]
        public void Arithmetic_keeps_order_and_decimals(string expression, double expected)
        {
            // 10 - 4 - 3 must group to the left to give 3, not 9, and 8 / 4 / 2 must give 1, not
            // 4. The 300000000.5 case needs more precision than a single-precision float has at
            // that size.
            Assert.Equal(expected, Eval(expression));
        }

        [Theory]
        [InlineData("name LIKE 'ab%'", true)]
        [InlineData("name LIKE '%yz'", true)]
        [InlineData("name LIKE '%CD%'", true)]
        [InlineData("name LIKE 'abc'", false)]
        [InlineData("name LIKE '%zz%'", false)]
        [InlineData("missing LIKE 'a%'", false)]
        public void Like_matches_case_insensitive_wildcards_at_the_ends(string expression, bool expected)
        {
            // A variable given no value, like missing, makes LIKE false rather than raising an
            // error.
            Assert.Equal(expected, Eval(expression, "name", "ABcdXYz"));
        }

        [Theory]
        [InlineData("missing = null", true)]
        [InlineData("missing != null", false)]
        [InlineData("flag = 1", true)]
        [InlineData("flag = 0", false)]
        [InlineData("flag != true", false)]
        [InlineData("'abc' = 'abc'", true)]
        [InlineData("'it\\'' = 'it\\''", true)]
        public void Equality_handles_nulls_booleans_and_text(string expression, bool expected)
        {
            // The boolean flag equals 1 and not 0, an unset variable equals null, and a backslash
            // escapes a quote inside a text literal.
            Assert.Equal(expected, Eval(expression, "flag", true));
        }

        [Fact]
        public void Compares_a_date_variable_with_a_date_text()
        {
            // The date text gives year, month, day, hour, minute and second separated by #. 1
            // March 2021 is later than 15 January 2020, so > holds and = does not.
            Assert.Equal(true, Eval("due > '2020#01#15#00#00#00'", "due", new DateTime(2021, 3, 1)));
            Assert.Equal(false, Eval("due = '2020#01#15#00#00#00'", "due", new DateTime(2021, 3, 1)));
        }

        [Theory]
        [InlineData("3 + * 4", typeof(ExpressionEvaluatorInvalidOperatorException))]
        [InlineData("1.2.3 + 1", typeof(ExpressionEvaluatorInvalidNumericValueException))]
        [InlineData("'a' + 1", typeof(ExpressionEvaluatorInvalidDataTypeException))]
        [InlineData("unset > 1", typeof(ExpressionEvaluatorUndeclaredVariableException))]
        public void Malformed_expressions_raise_the_evaluator_errors(string expression, Type expected)
        {
            // Record.Exception catches a throw from either parsing or evaluating, and IsType then
            // demands that exact exception class. An unset variable compared with a number throws,
            // even though equality with null succeeds.
            Exception error = Record.Exception(() => Eval(expression));

            Assert.IsType(expected, error);
        }
    }
}
