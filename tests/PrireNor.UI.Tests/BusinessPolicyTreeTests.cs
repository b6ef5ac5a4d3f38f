/*
 * Checks two parts of the business-policy editor. The vocabulary tree is drawn for ids 1, 2 and 3
 * through a page whose policy service is a fake. That fake grants viewing only when the test
 * allows it and the ids arrive in that order, so a tree that passed other ids would show the
 * no-permission text. The loader test asks for the workflow-policy node "3-17-42" with two
 * policies, only one of which has a version, and expects both to be listed.
 */
using System;
using System.Collections;
using Prirenor.BusinessEntities.Rules.Policies;
using Prirenor.DA.Defs;
using PrireNor.Defs;
using PrireNor.Defs.WFES;
using PrireNor.UI.Authorization;
using PrireNor.UI.BusinessPolicies;
using PrireNor.UI.BusinessPolicies.Tree;
using Xunit;

namespace PrireNor.UI.Tests
{
    /// <summary>
    /// The business-policy editor: the vocabulary tree of a process lists its constant definitions by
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
                // Worked example: "Tax rate", "Discount" and "Max <amount>" are expected in the
                // order Discount, then Max, then Tax, which is sorted by display name. The
                // bracketed name must appear encoded as &lt; and &gt;.
                int discount = html.IndexOf("Discount"), max = html.IndexOf("Max &lt;amount&gt;"), tax = html.IndexOf("Tax rate");
                // The HTML is passed as the assertion message, so a failure shows the markup that
                // was produced.
                Assert.True(discount >= 0 && discount < max && max < tax, html);
                Assert.DoesNotContain("Max <amount>", html);
            }
            else
            {
                // Without permission, the page shows the no-permission resource key in place of
                // the list.
                Assert.Contains("BusinessPolicies_NoHavePermisionToViewConstantDefinitions", html);
                // The definitions must not even be requested when viewing is denied. Calls lists
                // the names of the methods called on the fake.
                Assert.DoesNotContain("getConstantDefinitions", policies.Calls);
            }
        }

        [Fact]
        public void AWorkflowsPoliciesAreListedAlsoWhenOneHasNoVersionYet()
        {
            Request("App/Admin/BusinessPolicies/BusinessPoliciesLoader.aspx");
            // The authorization check of the loader answers null for every call.
            Injector.RegisterInstance<IAuthorizationAjaxValidator>(new Fake<IAuthorizationAjaxValidator>().On("CheckUserAuthorization", a => null).Object);
            // Both policies carry 3, 17 and 42, the same parts as the node id "3-17-42" requested
            // below. Each has its own Guid, so the version lookup can tell them apart.
            var released = new PolicyVO(1, "released", "Released", string.Empty, 3, 17, 42, 0) { Guid = Guid.NewGuid() };
            var draft = new PolicyVO(2, "draft", "Draft", string.Empty, 3, 17, 42, 0) { Guid = Guid.NewGuid() };
            var policies = new Fake<IBLBusinessPolicy>()
                .On("getApplicationById", a => new CApplicationVO { Id = (int)a[0] })
                .On("getProcessDefinition", a => new ProcessVO((int)a[0], "claims", "Claims", Guid.NewGuid().ToString()))
                .On("getPolicies", a => new ArrayList { released, draft })
                .On("getPolicyVersions", a => (Guid)a[0] == released.Guid ? new ArrayList { new PolicyVersionVO(1, 1, 0) { Guid = Guid.NewGuid(), GuidPolicy = released.Guid } } : new ArrayList());

            string html = new LoaderPage(policies.Object).GetElementTree("WorkflowPolicyNode", "3-17-42");

            Assert.Contains("Released", html);
            Assert.Contains("Draft", html);
        }

        private static VocabularyDefinition Constant(string name)
        {
            // The definition is an int-typed constant whose name and display name are the same
            // text, so the display name can be found in the HTML.
            return new VocabularyDefinition(1, 1, EDefinitionType.Constant, name, name, string.Empty, string.Empty, "1", EDataType.Int, EDestinationUse.Get, 0, 0, 0);
        }

        /// <summary>The business-policy page the tree is drawn for, for a signed-in user.</summary>
        private sealed class PolicyPage : PrireNor.UI.WFBiz.CSite
        {
            private readonly IBLBusinessPolicy _policies;

            /// <summary>
            /// The page stores the given policy service and returns it from oBLBusinessPolicy in
            /// place of the one it would otherwise use.
            /// </summary>
            public PolicyPage(IBLBusinessPolicy policies)
            {
                _policies = policies;
            }

            public override IBLBusinessPolicy oBLBusinessPolicy => _policies;

            public override PrireNor.BL.User.CUser oUser { get; } = new PrireNor.BL.User.CUser();
        }

        /// <summary>The loader the policy tree asks for a branch, for a signed-in user.</summary>
        private sealed class LoaderPage : CBusinessPoliciesLoader
        {
            private readonly IBLBusinessPolicy _policies;

            public LoaderPage(IBLBusinessPolicy policies)
            {
                _policies = policies;
            }

            public override IBLBusinessPolicy oBLBusinessPolicy => _policies;

            public override PrireNor.BL.User.CUser oUser { get; } = new PrireNor.BL.User.CUser();
        }
    }
}
