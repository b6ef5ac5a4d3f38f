/*
 * Checks the expression parser in two ways. Eval runs a string through it, optionally giving
 * values to its named variables, and returns the evaluated result. A separate test reads back the
 * SQL text the parser renders through an alias provider. Eval keeps a fixed order: parse first,
 * then fetch each variable literal by name and assign it, then evaluate. Arithmetic results are
 * compared as decimal, and boolean, LIKE and IN results as bool. Malformed input is expected to
 * raise ExpressionParserException.
 */
using System.Collections.Generic;
using Vision.Expression;
using Vision.Expression.Exceptions;
using Vision.Expression.Util;
using Xunit;

namespace Vision.Expression.Tests
{
    public class ExpressionParserTests
    {
        /// <summary>
        /// Each pair's value is written into the literal the parser returns for that name. The
        /// range test expects both uses of Age to see the one value assigned here.
        /// </summary>
        private static object Eval(string expression, IDictionary<string, object> variables = null)
        {
            var parser = new ExpressionParser();
            parser.ParseExpression(expression);
            if (variables != null)
                foreach (var pair in variables)
                    parser.GetVariableLiteral(pair.Key).InternalValue = pair.Value;
            return parser.EvalExpression();
        }

        // Vision variant: parse and evaluate through ExpressionParser.
        [Theory]
        [InlineData("1 + 2 * 3", 7)]
        [InlineData("(1 + 2) * 3", 9)]
        [InlineData("10 / 4 + 1", 3.5)]
        [InlineData("-2 + 5", 3)]
        [InlineData("10 - 4 - 3", 3)]
        [InlineData("8 / 2 * 2", 8)]
        public void EvaluatesArithmeticWithPrecedence(string expression, double expected)
        {
            // InlineData cannot hold decimal constants, so the expected double is cast to the
            // decimal the parser returns. For example, 10 / 4 + 1 must give 3.5, not the 3 of
            // integer division.
            Assert.Equal((decimal)expected, Eval(expression));
        }

        /// <summary>
        /// Mixes symbol and word spellings of the operators (&amp;&amp;, Or, &lt;&gt;, !) to check
        /// that all of them are accepted.
        /// </summary>
        [Theory]
        [InlineData("3 > 2 && 1 = 1", true)]
        [InlineData("3 < 2 Or 1 <> 1", false)]
        [InlineData("!(1 = 2)", true)]
        public void EvaluatesBooleanOperators(string expression, bool expected)
        {
            Assert.Equal(expected, Eval(expression));
        }

        [Fact]
        public void VariablesShareOneLiteralAndTakeTheirValue()
        {
            var result = Eval("Age >= 18 && Age < 65", new Dictionary<string, object> { { "Age", 30 } });
            Assert.Equal(true, result);
        }

        /// <summary>
        /// With Name set to Planets, % matches any run of characters and case is ignored, so %LAN%
        /// and pla% match. %net fails because the value ends in ts, and planet without % must equal
        /// the whole value. IN succeeds only when one listed string equals the value.
        /// </summary>
        [Theory]
        [InlineData("Name like '%LAN%'", true)]
        [InlineData("Name LIKE 'pla%'", true)]
        [InlineData("Name like '%net'", false)]
        [InlineData("Name like 'planet'", false)]
        [InlineData("Name in ('moon', 'Planets')", true)]
        [InlineData("Name in ('moon', 'sun')", false)]
        public void LikeAndInMatchTheVariableValue(string expression, bool expected)
        {
            Assert.Equal(expected, Eval(expression, new Dictionary<string, object> { { "Name", "Planets" } }));
        }

        // SQL conversion as the persistence layer does it: GetExpression(true) with an SQL alias provider.
        [Fact]
        public void GetExpressionWithAliasesGivesSqlText()
        {
            // SqlAliases replaces the default operator words, so && renders as AND and != null as
            // IS NOT NULL. Every binary node is wrapped in parentheses, nesting leftward as the
            // expression groups left to right.
            var parser = new ExpressionParser();
            parser.Context.AliasProvider = new SqlAliases();
            parser.ParseExpression("Name = 'abc' && Amount != null && Amount > 10");

            Assert.Equal("( ( ( Name = 'abc' ) AND ( Amount IS NOT NULL ) ) AND ( Amount > 10 ) )", parser.GetExpression(true));
        }

        /// <summary>
        /// An empty string, a trailing operator and a leading binary operator must each make Eval
        /// throw ExpressionParserException or a subtype.
        /// </summary>
        [Theory]
        [InlineData("")]
        [InlineData("1 +")]
        [InlineData("* 3")]
        public void BadExpressionThrowsExpressionParserException(string expression)
        {
            Assert.ThrowsAny<ExpressionParserException>(() => Eval(expression));
        }

        /// <summary>
        /// Only the overridden operator words change; all other aliases come from
        /// DefaultAliasProvider.
        /// </summary>
        private class SqlAliases : DefaultAliasProvider
        {
            public override string And => "AND";
            public override string Or => "OR";
            public override string NotEquals => "<>";
            public override string IsNull => "IS NULL";
            public override string IsNotNull => "IS NOT NULL";
        }
    }
}
