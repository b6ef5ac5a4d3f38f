using System;
using PrireNor.Rules;
using PrireNor.Rules.InternalRules;
using Xunit;

namespace PrireNor.Rules.InternalRules.Tests
{
    /// <summary>
    /// The assignation rule: 081's CRuleManager creates it from this assembly's first type with
    /// the system rule's guid, and the work flow runs processRule with the work item or the process.
    /// </summary>
    public class AssignationRuleTests
    {
        [Fact]
        public void RuleManagerCreatesTheRuleFromTheAssemblysFirstType()
        {
            Guid guid = Guid.NewGuid();

            // As CRuleManager.getRule does for an assignation system rule.
            var rule = Activator.CreateInstance(typeof(CAssignationRule).Assembly.GetTypes()[0],
                guid, "CurrentAssigneeBoss", "Current assignee boss", "The boss", "") as IRule;

            Assert.NotNull(rule);
            Assert.Equal(guid, rule.RuleGuid);
            Assert.Equal("CurrentAssigneeBoss", rule.Name);
            Assert.False(rule.evalRule(new object[0]));
        }

        public static TheoryData<object[]> NoWorkItemOrProcess => new TheoryData<object[]>
        {
            null,
            new object[] { "work item" },
            new object[] { null, 1 },
            new object[] { "not a work item", 1 },
        };

        [Theory]
        [MemberData(nameof(NoWorkItemOrProcess))]
        public void ProcessRuleGivesNoRecipientsWithoutAWorkItemOrProcess(object[] parameters)
        {
            IRule rule = new CAssignationRule((Guid?)Guid.NewGuid(), "Radicator", "Radicator", "", "");

            Assert.Null(rule.processRule(parameters));
        }
    }
}
