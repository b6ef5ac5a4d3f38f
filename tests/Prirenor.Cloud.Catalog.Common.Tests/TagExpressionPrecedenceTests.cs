using Prirenor.Cloud.Catalog.Common.ExpressionEvaluator;
using Xunit;

namespace Prirenor.Cloud.Catalog.Common.Tests
{
    public class TagExpressionPrecedenceTests
    {
        // A user filters by a tag expression with "or" before "and" and no parentheses: "and" binds tighter, so it is true.
        [Fact]
        public void AndBindsTighterThanOr()
        {
            var parser = new ExpressionParser();
            parser.ParseExpression("1 = 1 or 1 = 2 and 1 = 2");

            Assert.Equal(true, parser.EvalExpression());
        }
    }
}
