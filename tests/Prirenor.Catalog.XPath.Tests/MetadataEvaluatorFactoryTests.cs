/*
 * Checks that MetadataEvaluatorFactory, as the older xpath parser uses it, builds expressions
 * whose eval() returns catalog expression text. Each expression kind renders as a function name
 * followed by its parameters joined by commas without spaces. The exceptions are CONSTANT, which
 * renders only its second parameter, and kinds that have no catalog form, which are refused.
 */
using System;
using PrireNor.PAL.XPath.Parser;
using Prirenor.Catalog.XPath.Parsing.XPath;
using Xunit;

namespace Prirenor.Catalog.XPath.Tests
{
    /// <summary>
    /// The expressions the old xpath parser builds through MetadataEvaluatorFactory render back
    /// into catalog expression text.
    /// </summary>
    public class MetadataEvaluatorFactoryTests
    {
        /// <summary>
        /// The factory is built with a random id and the text "tag"; the expressions checked here
        /// do not depend on either.
        /// </summary>
        private readonly MetadataEvaluatorFactory _factory = new MetadataEvaluatorFactory(Guid.NewGuid(), "tag");

        [Theory]
        [InlineData(EExpressionType.COUNT, new object[] { "Items" }, "count(Items)")]
        [InlineData(EExpressionType.DISTINCT, new object[] { "Items" }, "distinct-values(Items)")]
        [InlineData(EExpressionType.INDEX_OF, new object[] { "Items", "3" }, "index-of(Items,3)")]
        [InlineData(EExpressionType.LESS_EQUALS_THAN, new object[] { "a", 2 }, "less-equals-than(a,2)")]
        [InlineData(EExpressionType.DOESNOTBEGINWITH, new object[] { "a", "b" }, "does-not-begins-with(a,b)")]
        [InlineData(EExpressionType.OPERATOR_TRUE, new object[0], "booleanTrue()")]
        [InlineData(EExpressionType.CONSTANT, new object[] { null, "'text'" }, "'text'")]
        [InlineData(EExpressionType.ENTITYLIST, new object[] { "a", "b", "c" }, "entity-list(a,b,c)")]
        public void ExpressionKindsRenderTheirFunction(EExpressionType type, object[] parameters, string text)
        {
            Assert.Equal(text, _factory.GetExpression(type, parameters).eval());
        }

        [Fact]
        public void KindWithoutCatalogFormIsRefused()
        {
            // WITH is refused with an InvalidOperationException whose message names the kind.
            var error = Assert.Throws<InvalidOperationException>(() => _factory.GetExpression(EExpressionType.WITH, "x"));
            Assert.Contains("WITH", error.Message);
        }
    }
}
