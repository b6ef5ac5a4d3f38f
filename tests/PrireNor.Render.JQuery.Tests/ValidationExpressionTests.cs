/*
 * Checks how the xpath parser turns a validation condition into the JSON the browser evaluates.
 * The first argument becomes an xpath joined to the context path, and the function name becomes
 * the operator. A second argument is tagged xpath, const or function. A function outside the
 * parser's set makes the parse throw. An action command with no target of its own is sent with the
 * action's render id.
 */
using System;
using PrireNor.Defs.Validations.Runtime;
using PrireNor.Render.JQuery.Validations.JsonParser;
using Xunit;

namespace PrireNor.Render.JQuery.Tests
{
    /// <summary>
    /// A form validation's condition, parsed by the old xpath parser into the condition the browser
    /// evaluates (ValidationParser over JQueryExpressionFactory); its paths join the validation's context.
    /// </summary>
    public class ValidationExpressionTests
    {
        [Fact]
        public void AFormCondition_BecomesTheBrowsersCondition()
        {
            // The context "Customer" is joined to both paths. Limit is unquoted, so it goes out as
            // an xpath argument, not a constant.
            var condition = ValidationParser.ParseExpression("greater-than(Amount, Limit)", "Customer");

            Assert.Equal("{\"xpath\":\"Customer.Amount\",\"operator\":\"greater-than\",\"argument\":\"Customer.Limit\",\"argumentType\":\"xpath\"}", condition.ToString());
        }

        /// <summary>
        /// A quoted literal loses its quotes and is typed const, and a call is sent as its bare
        /// name typed function. A one-argument operator sends no argument fields at all.
        /// </summary>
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
            // count is not among the functions the parser turns into browser conditions, so it
            // throws InvalidOperationException.
            Assert.Throws<InvalidOperationException>(() => ValidationParser.ParseExpression("count(Orders)", "Customer"));
        }

        [Fact]
        public void AnActionCommandWithNoTargetOfItsOwn_ActsOnTheActionsControl()
        {
            var action = new RuntimeAction { Condition = new RuntimeCondition { Operator = "true" }, Render = "b0000000-0000-0000-0000-000000000001" };
            // The command is built with only its verb, so its render id has to come from the
            // action's Render.
            action.Commands.Add(new RuntimeActionCommand(null, "disable", null, null, null, null));

            // ParseAction returns a JSON object whose commands array holds one entry per command,
            // here exactly one.
            var command = new ValidationParser().ParseAction(action).getJSONArray("commands").getJSONObject(0);

            Assert.Equal("b0000000-0000-0000-0000-000000000001", command.getString("renderId"));
        }
    }
}
