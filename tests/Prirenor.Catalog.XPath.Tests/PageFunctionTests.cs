using System;
using PrireNor.PAL.XPath.Parser;
using Prirenor.Catalog.XPath.Parsing.XPath;
using Xunit;

namespace Prirenor.Catalog.XPath.Tests
{
    public class PageFunctionTests
    {
        // The first argument of page() is a plain value; the index follows it after a comma.
        [Fact]
        public void PageRendersItsArgumentsApart()
        {
            var factory = new MetadataEvaluatorFactory(Guid.NewGuid(), "tag");

            Assert.Equal("page(Items,2,10)", factory.GetExpression(EExpressionType.PAGE, "Items", "2", "10").eval());
        }
    }
}
