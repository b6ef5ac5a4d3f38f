/*
 * Covers ExpressionParser end to end: ParseExpression builds the tree, GetVariableLiteral binds
 * values to named variables, EvalExpression computes a result, and GetSQLExpression or
 * GetExpression prints the tree back. Values are bound after parsing and before evaluation, since
 * a variable only exists once the text naming it has been parsed. Parse errors surface from
 * ParseExpression, while type errors and unbound variables surface only at evaluation.
 */
using System;
using Prirenor.Expression;
using Prirenor.Expression.Elements.Literals;
using Prirenor.Expression.Exceptions;
using Xunit;

namespace Prirenor.Expression.Tests
{
    public class ExpressionParserTests
    {
        // Parse a rule, bind its variables, evaluate it and turn it into SQL.
        [Fact]
        public void ParsesEvaluatesAndBuildsSql()
        {
            var parser = new ExpressionParser();
            parser.ParseExpression("(price * 2 > 10) and name = 'abc'");
            // 6 * 2 = 12 is greater than 10 and name equals 'abc', so the whole AND evaluates to
            // true.
            parser.GetVariableLiteral("price").InternalValue = 6;
            parser.GetVariableLiteral("name").InternalValue = "abc";

            Assert.True(parser.IsParseable);
            Assert.Equal(true, parser.EvalExpression());
            // The SQL wraps every binary operation in parentheses and writes the logical operator
            // as AND.
            Assert.Equal("( ( ( price * 2 ) > 10 ) AND ( name = 'abc' ) )", parser.GetSQLExpression());
        }

        /// <summary>
        /// Results come back as decimal; 10 - 4 - 3 = 3 and 8 / 4 / 2 = 1 show left-to-right
        /// grouping rather than 9 and 4.
        /// </summary>
        [Theory]
        [InlineData("1 + 2 * 3", 7)]
        [InlineData("(1 + 2) * 3", 9)]
        [InlineData("-3 + 4", 1)]
        [InlineData("2 * (-3)", -6)]
        [InlineData("10 / 4", 2.5)]
        [InlineData("10 - 4 - 3", 3)]
        [InlineData("8 / 4 / 2", 1)]
        public void HonoursPrecedenceParenthesesAndUnaryMinus(string expression, double expected)
        {
            var parser = new ExpressionParser();
            parser.ParseExpression(expression);
            // expected is cast to decimal because attribute arguments cannot hold decimal
            // constants.
            Assert.Equal((decimal)expected, parser.EvalExpression());
        }

        // A null on either side of = or != gives the IS NULL / IS NOT NULL test.
        [Theory]
        [InlineData("a = null", "a IS NULL ")]
        [InlineData("a != null", "a IS NOT NULL ")]
        [InlineData("null = a", "a IS NULL ")]
        [InlineData("null != a", "a IS NOT NULL ")]
        public void ComparisonWithNullBecomesIsNull(string expression, string sql)
        {
            var parser = new ExpressionParser();
            parser.ParseExpression(expression);
            // The variable is written first whichever side null stood on, and the SQL ends with a
            // space.
            Assert.Equal(sql, parser.GetSQLExpression());
        }

        [Fact]
        public void BetweenTakesTheFollowingAndAsItsUpperBound()
        {
            var parser = new ExpressionParser();
            // The first "and" joins the two comparisons, while the one after "between 1" is taken
            // as its upper bound.
            parser.ParseExpression("y = 2 and x between 1 and 3");
            Assert.Equal("( ( y = 2 ) AND ( x BETWEEN 1 AND 3 ) )", parser.GetSQLExpression());
        }

        [Fact]
        public void GetExpressionUsesAliasesOnlyWhenAsked()
        {
            var parser = new ExpressionParser();
            parser.ParseExpression("a = 'x'");
            // Gives the string literal an alias, such as a parameter name.
            parser.FindElement(e => e is StringLiteral).Alias = "@p0";

            Assert.Equal("( a = 'x' )", parser.GetExpression(false));
            // With true, the literal is printed as its alias.
            Assert.Equal("( a = @p0 )", parser.GetExpression(true));
        }

        [Theory]
        [InlineData("")]
        [InlineData("1 +")]
        public void UnparseableExpressionThrowsUnlessSkipped(string expression)
        {
            var parser = new ExpressionParser();
            // Both the empty text and a dangling operator fail to parse and leave IsParseable
            // false.
            Assert.Throws<ExpressionParserException>(() => parser.ParseExpression(expression));
            Assert.False(parser.IsParseable);

            // With skipException set, the same text returns without throwing.
            parser.ParseExpression(expression, skipException: true);
        }

        [Fact]
        public void ArithmeticOnTextIsADataTypeError()
        {
            var parser = new ExpressionParser();
            parser.ParseExpression("'a' + 1");
            // Parsing accepts the mixed types, and the type error appears only on evaluation.
            Assert.Throws<InvalidDataTypeException>(() => parser.EvalExpression());
        }

        [Fact]
        public void UnboundVariableIsUndeclared()
        {
            var parser = new ExpressionParser();
            parser.ParseExpression("a");
            // "a" parses as a variable; evaluating it with no value bound throws.
            Assert.Throws<UndeclaredVariableException>(() => parser.EvalExpression());
        }

        // An IN list of dates in the serialized format matches a date variable.
        [Fact]
        public void InListOfDatesMatchesADateVariable()
        {
            var parser = new ExpressionParser();
            // Each literal has year, month, day, hour, minute and second fields separated by '#'.
            parser.ParseExpression("d in ('2020#01#15#00#00#00', '2020#02#15#00#00#00')");
            // The bound value equals the second entry at midnight, so IN is true.
            parser.GetVariableLiteral("d").InternalValue = new DateTime(2020, 2, 15);

            Assert.Equal(true, parser.EvalExpression());
        }

        // Names in a non-Latin script are operands, whichever side of the operator they stand on.
        [Theory]
        [InlineData("τιμή > 10", "( τιμή > 10 )")]
        [InlineData("10 < τιμή", "( 10 < τιμή )")]
        public void NonLatinNamesAreParsedAsOperands(string expression, string sql)
        {
            var parser = new ExpressionParser();
            parser.ParseExpression(expression);
            // An operand name in Greek letters is recognised on either side of the comparison.
            Assert.Equal(sql, parser.GetSQLExpression());
        }
    }
}
