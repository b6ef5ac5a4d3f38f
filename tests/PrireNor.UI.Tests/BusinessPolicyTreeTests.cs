using System.Collections;
using Prirenor.BusinessEntities.Rules.Policies;
using Prirenor.DA.Defs;
using PrireNor.Defs;
using PrireNor.UI.BusinessPolicies.Tree;
using Xunit;

namespace PrireNor.UI.Tests
{
    /// <summary>
    /// J17 (business-policy editor): the vocabulary tree of a process lists its constant definitions by
    /// display name when the user may view the vocabulary, and only says so when the user may not.
    /// </summary>
    [Collection("ServiceLocator")]
    public class BusinessPolicyTreeTests : Portal
    {
        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void TheVocabularyTreeListsTheDefinitionsByNameOnlyToWhoMayViewThem(bool mayView)
        {
            Request("App/Admin/BusinessPoliciesAdmin.aspx");
            var policies = new Fake<IBLBusinessPolicy>()
                .On("getVocabularyPermissions", a => new VocabularyPermissions { bCanViewData = mayView && (int)a[0] == 1 && (int)a[1] == 2 && (int)a[2] == 3 })
                .On("getConstantDefinitions", a => new ArrayList { Constant("Tax rate"), Constant("Discount"), Constant("Max <amount>") });

            string html = new CBPVocabularyTree(new PolicyPage(policies.Object), 1, 2, 3, "../../").GetHTML();

            if (mayView)
            {
                int discount = html.IndexOf("Discount"), max = html.IndexOf("Max &lt;amount&gt;"), tax = html.IndexOf("Tax rate");
                Assert.True(discount >= 0 && discount < max && max < tax, html);
                Assert.DoesNotContain("Max <amount>", html);
            }
            else
            {
                Assert.Contains("BusinessPolicies_NoHavePermisionToViewConstantDefinitions", html);
                Assert.DoesNotContain("getConstantDefinitions", policies.Calls);
            }
        }

        private static VocabularyDefinition Constant(string name)
        {
            return new VocabularyDefinition(1, 1, EDefinitionType.Constant, name, name, string.Empty, string.Empty, "1", EDataType.Int, EDestinationUse.Get, 0, 0, 0);
        }

        /// <summary>The business-policy page the tree is drawn for, for a signed-in user.</summary>
        private sealed class PolicyPage : PrireNor.UI.WFBiz.CSite
        {
            private readonly IBLBusinessPolicy _policies;

            public PolicyPage(IBLBusinessPolicy policies)
            {
                _policies = policies;
            }

            public override IBLBusinessPolicy oBLBusinessPolicy => _policies;

            public override PrireNor.BL.User.CUser oUser { get; } = new PrireNor.BL.User.CUser();
        }
    }
}
