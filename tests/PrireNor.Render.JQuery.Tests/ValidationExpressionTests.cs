using System;
using PrireNor.Render.JQuery.Validations.JsonParser;
using Xunit;

namespace PrireNor.Render.JQuery.Tests
{
    /// <summary>
    /// J21: a form validation's condition, parsed by the old xpath parser into the condition the browser
    /// evaluates (ValidationParser over JQueryExpressionFactory); its paths join the validation's context.
    /// </summary>
    public class ValidationExpressionTests
    {
        [Fact]
        public void AFormCondition_BecomesTheBrowsersCondition()
        {
            var condition = ValidationParser.ParseExpression("greater-than(Amount, Limit)", "Customer");

            Assert.Equal("{\"xpath\":\"Customer.Amount\",\"operator\":\"greater-than\",\"argument\":\"Customer.Limit\",\"argumentType\":\"xpath\"}", condition.ToString());
        }

        [Theory]
        [InlineData("equals(Name, 'Ann')", "{\"xpath\":\"Customer.Name\",\"operator\":\"equals\",\"argument\":\"Ann\",\"argumentType\":\"const\"}")]
        [InlineData("less-than(Due, BANow())", "{\"xpath\":\"Customer.Due\",\"operator\":\"less-than\",\"argument\":\"BANow\",\"argumentType\":\"function\"}")]
        [InlineData("file-not-uploaded(Contract)", "{\"xpath\":\"Customer.Contract\",\"operator\":\"file-not-uploaded\"}")]
        public void EachKindOfArgument_IsSentWithItsType(string expression, string expected)
        {
            Assert.Equal(expected, ValidationParser.ParseExpression(expression, "Customer").ToString());
        }

        [Fact]
        public void AFunctionTheBrowserCannotRun_FailsTheParse()
        {
            Assert.Throws<InvalidOperationException>(() => ValidationParser.ParseExpression("count(Orders)", "Customer"));
        }
    }
}
