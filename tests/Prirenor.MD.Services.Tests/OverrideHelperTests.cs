using System;
using System.Collections.Generic;
using Prirenor.MD.BusinessEntities.Policies;
using Prirenor.MD.Services.Policies;
using Prirenor.MD.Services.Policies.OverrideServices;
using Xunit;

namespace Prirenor.MD.Services.Tests
{
    /// <summary>
    /// Resetting the overrides of a parent's children (Policies/OverrideHelper), as a policy version or
    /// precondition reset does for each kind of child.
    /// </summary>
    public class OverrideHelperTests
    {
        // Every overridden child is reset, not only the first; a child without override is left alone.
        [Fact]
        public void EveryOverriddenChildOfTheParentIsReset()
        {
            var parent = Guid.NewGuid();
            var first = new PolicyRule(Guid.NewGuid(), "first");
            var plain = new PolicyRule(Guid.NewGuid(), "plain");
            var second = new PolicyRule(Guid.NewGuid(), "second");
            var reset = new List<Guid>();
            var rules = new Fake<IPolicyRuleServices>()
                .On("GetByParentId", a => (Guid?)a[0] == parent ? new List<PolicyRule> { first, plain, second } : new List<PolicyRule>())
                .On("HasOverride", a => a[0] != plain)
                .On("ResetOverride", a => { reset.Add((Guid)a[0]); return true; });

            Assert.True(new PolicyRuleOverrideHelper().ResetOverrideChildrenByParentId(rules.Object, parent));
            Assert.Equal(new[] { first.Id, second.Id }, reset);
        }
    }
}
