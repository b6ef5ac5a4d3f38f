using System.Collections;
using PrireNor.EntityManager.PAL.XPath;
using PrireNor.PAL.XPath;
using Xunit;

namespace PrireNor.EntityManager.Tests
{
    /// <summary>
    /// The XPath text functions, built with the arguments the expression factories pass them.
    /// </summary>
    public class XPathFunctionTests
    {
        [Fact]
        public void ConcatAndSubstring_UnquoteUnescapeAndCut()
        {
            // concat("ab\"c", 'de'): only a double-quoted operand is unquoted; escapes are resolved in both.
            Assert.Equal("ab\"c'de'", new ConcatExpression("\"ab\\\"c\"", "'de'").eval());

            // substring("Prirenor", 3, 0): a length of 0 means the rest of the text.
            Assert.Equal("renor", new SubstringExpression("\"Prirenor\"", "3", "0").eval());
            Assert.Equal("ire", new SubstringExpression("\"Prirenor\"", "2", "3").eval());
        }

        [Fact]
        public void IndexOf_ReturnsOneBasedPositionsTypedFromFirstElement()
        {
            var list = new ArrayList { 5, 7, 5 };

            Assert.Equal(new ArrayList { 1, 3 }, new IndexOfExpression(list, " 5 ").eval());
            Assert.Equal(new ArrayList { 2 }, new IndexOfExpression(new ArrayList { "a", "b" }, "'b").eval());
            Assert.Equal(new ArrayList { 2 }, new IndexOfExpression(new ArrayList { "a", "b" }, " 'b").eval());
            Assert.Equal(new ArrayList { 2 }, new IndexOfExpression(new ArrayList { 1.5f, 2.5f }, "2.5").eval());
        }
    }
}
