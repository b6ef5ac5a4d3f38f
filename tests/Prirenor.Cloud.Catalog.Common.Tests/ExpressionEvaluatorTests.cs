/*
 * Tests ExpressionParser by parsing through Parse, then binding variables, evaluating or
 * rendering. Syntax errors surface from ParseExpression. Type errors and undeclared variables
 * surface only from EvalExpression.
 */
using System;
using System.Globalization;
using Prirenor.Cloud.Catalog.Common.ExpressionEvaluator;
using Prirenor.Cloud.Catalog.Common.ExpressionEvaluator.Exceptions;
using Xunit;

namespace Prirenor.Cloud.Catalog.Common.Tests
{
    public class ExpressionEvaluatorTests
    {
        private static ExpressionParser Parse(string expression)
        {
            var parser = new ExpressionParser();
            parser.ParseExpression(expression);
            return parser;
        }

        [Fact]
        public void ParsesBindsVariablesEvaluatesAndRenders()
        {
            var parser = Parse("amount * 2 > 10 and status like 'op%'");
            // 6 * 2 = 12 > 10, and Open matches op% despite the case difference, so the whole
            // expression is true.
            parser.GetVariableLiteral("amount").InternalValue = 6;
            parser.GetVariableLiteral("status").InternalValue = "Open";

            Assert.Equal(true, parser.EvalExpression());
            // Rendering with true puts parentheses around each binary operation and writes the
            // keywords in upper case.
            Assert.Equal("( ( amount * 2 ) > 10 ) AND ( status LIKE 'op%' )", parser.GetExpression(true));
        }

        /// <summary>
        /// 10 - 4 - 3 gives 3 because operators of equal precedence group from the left: (10 - 4) -
        /// 3. For the same reason 8 / 2 * 2 gives 8.
        /// </summary>
        [Theory]
        [InlineData("1 + 2 * 3", "7")]
        [InlineData("(1 + 2) * 3", "9")]
        [InlineData("-2 + 5", "3")]
        [InlineData("10 - 4 - 3", "3")]
        [InlineData("8 / 2 * 2", "8")]
        [InlineData("!(1 = 2)", "True")]
        [InlineData("3 in (1,2,3)", "True")]
        [InlineData("'Abc' like 'a%'", "True")]
        [InlineData("1 <> 2 && 2 >= 3", "False")]
        public void OperatorsAndPrecedence(string expression, string expected)
        {
            Assert.Equal(expected, Convert.ToString(Parse(expression).EvalExpression(), CultureInfo.InvariantCulture));
        }

        [Theory]
        [InlineData("x = null", "( x IS NULL )", true)]
        [InlineData("x != null", "( x IS NOT NULL )", false)]
        public void ComparisonWithNullBecomesNullTest(string expression, string rendered, bool expected)
        {
            var parser = Parse(expression);

            Assert.Equal(rendered, parser.GetExpression(true));
            Assert.Equal(expected, parser.EvalExpression());
        }

        [Theory]
        [InlineData("")]
        [InlineData("1 +")]
        [InlineData("1 ++ 2")]
        public void MalformedInputThrowsParserException(string expression)
        {
            Assert.Throws<ExpressionParserException>(() => Parse(expression));
        }

        /// <summary>
        /// Both expressions parse; the string plus number and the never-bound x fail only when
        /// evaluated.
        /// </summary>
        [Theory]
        [InlineData("'a' + 1", typeof(InvalidDataTypeException))]
        [InlineData("x", typeof(UndeclaredVariableException))]
        public void BadOperandsThrowOnEvaluation(string expression, Type exceptionType)
        {
            var parser = Parse(expression);

            Assert.Throws(exceptionType, () => parser.EvalExpression());
        }
    }
}
