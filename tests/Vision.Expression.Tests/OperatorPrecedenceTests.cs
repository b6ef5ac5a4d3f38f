using Xunit;

namespace Vision.Expression.Tests
{
    public class OperatorPrecedenceTests
    {
        // A user writes "or" before "and" without parentheses: "and" binds tighter, so the rule is true.
        [Fact]
        public void AndBindsTighterThanOr()
        {
            var parser = new ExpressionParser();
            parser.ParseExpression("1 = 1 or 1 = 2 and 1 = 2");

            Assert.Equal(true, parser.EvalExpression());
        }
    }
}
