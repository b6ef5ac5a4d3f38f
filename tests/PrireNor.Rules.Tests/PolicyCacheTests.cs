/*
 * Checks that the policy manager still serves complete answers after an earlier call has cached a
 * policy or a vocabulary definition. The first test builds a policy version whose only rule sets
 * Flag. It asks for the policy once with false, then fetches the version through the same manager
 * and evaluates it on a case dictionary. The second test builds the web application manager by
 * reflection over an interface proxy. The proxy serves one definition until ResetOverride swaps
 * it, so name lookups before and after the reset show whether the first answer was kept.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using Castle.DynamicProxy;
using Prirenor.BusinessEntities.Rules.Policies;
using Prirenor.MD.BusinessLogic.BusinessRules.BusinessPolicies;
using PrireNor.Rules.BusinessPolicies;
using Xunit;
using EDataType = Prirenor.DA.Defs.EDataType;
using EOverridablePolicyObject = Prirenor.Metadata.BusinessRules.Vocabularies.EOverridablePolicyObject;

namespace PrireNor.Rules.Tests
{
    /// <summary>
    /// The policy manager's cache keeps what a later caller needs.
    /// </summary>
    [Collection("Rules")]
    public class PolicyCacheTests
    {
        /// <summary>
        /// The catalog is shared by every test in the class, so each policy name carries a fresh
        /// Guid and entries from different tests never share a name.
        /// </summary>
        private readonly Catalog _catalog = Catalog.Instance;

        /// <summary>
        /// xUnit builds a new instance for each test, so Catalog.Register runs before every test
        /// here.
        /// </summary>
        public PolicyCacheTests()
        {
            Catalog.Register();
        }

        /// <summary>
        /// The policy tree lists a policy's versions without their items; the engine asking for the
        /// same policy afterwards still gets the items and runs them.
        /// </summary>
        [Fact]
        public void PolicyListedWithoutItemsIsStillEvaluatedWithThem()
        {
            var version = _catalog.AddPolicy("Listed-" + Guid.NewGuid().ToString("N"));
            var flag = _catalog.Path("Flag", EDataType.Text, EDestinationUse.Set);
            var code = new RuleCodeVO { ConditionsOperator = PolicyConstants.Conditions.AND };
            code.ExecutionStatements.Add(new SetExecutionStatementVO { Definition = flag, Argument = new ArgumentVO("", "on", EDataType.Text) });
            code.BuildRuleContent();
            _catalog.Add(version.Guid, "Rule", new PolicyRuleVO { Guid = Guid.NewGuid(), Name = "Rule", DisplayName = "Rule", RuleCode = code });

            // The result of this call is discarded and only its effect on the manager matters. The
            // version is fetched afterwards through the same manager, so it may come from what
            // this call left cached.
            _catalog.Manager.GetPolicy(version.GuidPolicy.Value, false);
            var policyVersion = _catalog.Manager.GetPolicyByPolicyVersion(version.Guid).getVersion(version.Guid);
            var values = new Dictionary<string, object>();
            // The assertion reads Flag back from values, so the case that Catalog.Case builds over
            // the dictionary is where the rule's Set statement lands.
            policyVersion.eval(new CVocabulary(null, Catalog.Case(values), policyVersion.getUsedVocabulary(), new Hashtable()));

            Assert.Equal("on", values["Flag"]);
        }

        /// <summary>
        /// Resetting the override of a path definition (no constant value) succeeds, and a lookup by
        /// name afterwards reads the definition again.
        /// </summary>
        [Fact]
        public void ResetOverrideOfAPathDefinitionEvictsItsNameEntry()
        {
            var name = "Region-" + Guid.NewGuid().ToString("N");
            var guid = Guid.NewGuid();
            // current and reset share the Guid and the name and differ only in the XPath
            // expression, Customer.Region against Customer.Area, so each lookup shows which of the
            // two it received.
            var current = new VocabularyDefinition(0, 0, EDefinitionType.XPath, name, name, "", "Customer.Region", null, EDataType.Text, EDestinationUse.Get, 0, 0, 0) { Guid = guid };
            var reset = new VocabularyDefinition(0, 0, EDefinitionType.XPath, name, name, "", "Customer.Area", null, EDataType.Text, EDestinationUse.Get, 0, 0, 0) { Guid = guid };
            // The proxy has no target and Definitions answers every call. The reset lambda
            // reassigns the captured local current, so every load after ResetOverride returns
            // reset.
            var policyManager = new ProxyGenerator().CreateInterfaceProxyWithoutTarget<IPolicyManager>(new Definitions(() => current, () => current = reset));
            // The manager type is looked up by name and built through Activator with NonPublic
            // binding, taking the proxy and null as its two constructor arguments.
            var type = typeof(IWebAppPolicyManager).Assembly.GetType("PrireNor.Rules.BusinessPolicies.WebAppPolicyManager");
            var manager = (IWebAppPolicyManager)Activator.CreateInstance(type, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic,
                null, new object[] { policyManager, null }, null);

            Assert.Equal("Customer.Region", manager.GetVocabularyDefinitionByName(name).XPathExpression);
            // The proxy swaps the definition and answers true. For the next assertion to pass, the
            // manager must return that answer and stop serving the Customer.Region entry it read
            // by name.
            Assert.True(manager.ResetOverride(EOverridablePolicyObject.Variable, guid, 1));
            Assert.Equal("Customer.Area", manager.GetVocabularyDefinitionByName(name).XPathExpression);
        }

        /// <summary>018's policy manager for one definition, which a reset replaces.</summary>
        private sealed class Definitions : IInterceptor
        {
            /// <summary>
            /// The current definition is read through a function at each call rather than stored,
            /// so the swap made by _reset is seen.
            /// </summary>
            private readonly Func<VocabularyDefinition> _current;
            private readonly Action _reset;

            public Definitions(Func<VocabularyDefinition> current, Action reset)
            {
                _current = current;
                _reset = reset;
            }

            /// <summary>
            /// A load by id and a load by name both return the current definition. Any other method
            /// throws NotSupportedException, so a manager that calls anything unexpected fails the
            /// test.
            /// </summary>
            public void Intercept(IInvocation invocation)
            {
                switch (invocation.Method.Name)
                {
                    case "LoadVocabularyDefinition":
                    case "LoadVocabularyDefinitionByName":
                        invocation.ReturnValue = _current();
                        return;
                    case "ResetOverride":
                        _reset();
                        invocation.ReturnValue = true;
                        return;
                }
                throw new NotSupportedException(invocation.Method.Name);
            }
        }
    }
}
