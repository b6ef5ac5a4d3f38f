using Xunit;

namespace Prirenor.Expression.Tests
{
    public class OperatorPrecedenceTests
    {
        // A user writes "and" before "or" without parentheses: "and" binds tighter, so the rule is true.
        [Fact]
        public void AndBindsTighterThanOr()
        {
            var parser = new ExpressionParser();
            parser.ParseExpression("1 = 2 and 1 = 2 or 1 = 1");

            Assert.Equal(true, parser.EvalExpression());
        }
    }
}
