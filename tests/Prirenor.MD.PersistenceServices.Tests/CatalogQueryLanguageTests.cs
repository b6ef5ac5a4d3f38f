/*
 * ExpressionParser turns a where clause into a binary tree whose inner nodes carry operators and
 * whose leaves carry text values; PropertyWhereParser compares a stored IndexValue with a literal
 * under one operator.
 */
using System;
using Prirenor.Catalog.Entities;
using Prirenor.Catalog.Exceptions;
using Prirenor.MD.PersistenceServices.Catalog.QueryLanguage;
using Xunit;

namespace Prirenor.MD.PersistenceServices.Tests
{
    public class CatalogQueryLanguageTests
    {
        [Fact]
        public void AWhereClauseIsParsedIntoItsOperatorTree()
        {
            // The OR inside the quotes stays part of the value, the top-level OR becomes the root,
            // and the parenthesised group becomes its right AND node.
            var root = new ExpressionParser().ParseExpression("name = 'a OR b' OR (size >= 10 AND kind <> 'x')");

            Assert.Equal(ExpressionOperator.Or, root.Operator);
            Assert.Equal(ExpressionOperator.Equals, root.LeftNode.Operator);
            // Leaf values may keep surrounding spaces, hence Trim.
            Assert.Equal("name", root.LeftNode.LeftNode.Value.Trim());
            Assert.Equal("'a OR b'", root.LeftNode.RightNode.Value.Trim());
            Assert.Equal(ExpressionOperator.And, root.RightNode.Operator);
            Assert.Equal(ExpressionOperator.GreatherOrEqualThan, root.RightNode.LeftNode.Operator);
            Assert.Equal(ExpressionOperator.NotEquals, root.RightNode.RightNode.Operator);
        }

        [Theory]
        [InlineData("")]
        [InlineData(null)]
        public void AnEmptyWhereClauseIsRejected(string expression)
        {
            // Empty text is refused with the same exception as null.
            Assert.Throws<ArgumentNullException>(() => new ExpressionParser().ParseExpression(expression));
        }

        [Fact]
        public void AWhereClauseWithUnbalancedParenthesesIsRejected()
        {
            Assert.Throws<InvalidExpressionException>(() => new ExpressionParser().ParseExpression("(size >= 10 AND kind = 'x'"));
        }

        [Theory]
        [InlineData("10", ExpressionOperator.GreaterThan, "9.5", true)]
        [InlineData("10", ExpressionOperator.Equals, "10.0", true)]
        [InlineData("10", ExpressionOperator.Like, "10", false)]
        [InlineData("abc", ExpressionOperator.Equals, "ABC", false)]
        [InlineData("abc", ExpressionOperator.NotEquals, "ABC", true)]
        [InlineData("abc", ExpressionOperator.LessThan, "b", false)]
        public void AnIndexValueIsComparedNumericallyOnlyWhenBothSidesAreNumbers(string stored, ExpressionOperator op, string value, bool expected)
        {
            var parser = new PropertyWhereParser(new PropertyWhereLogicalSingleExpression());

            Assert.Equal(expected, parser.ProcessCondition(new IndexValue { Value = stored }, op, value));
        }
    }
}
