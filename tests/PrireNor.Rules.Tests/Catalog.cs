/*
 * Stands in for IPolicyManager as a Castle DynamicProxy interceptor: policies, versions, items and
 * vocabulary definitions sit in dictionaries, and each intercepted call is answered from them by
 * method name. Instance builds the catalog on first use, proxies IPolicyManager over it and
 * creates WebAppPolicyManager on that proxy by reflection. Register puts the manager into a fresh
 * injector set as the global locator's. Tests fill the catalog with AddPolicy, Add, Path and
 * Constant, and Case gives an IXPathable proxy over a dictionary of values by path.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Castle.DynamicProxy;
using Prirenor.BusinessEntities.Rules.Policies;
using Prirenor.DA.Defs;
using Prirenor.DependencyInjector;
using Prirenor.Injection.ServiceLocator;
using Prirenor.MD.BusinessLogic.BusinessRules.BusinessPolicies;
using PrireNor.PAL;
using PrireNor.Rules.BusinessPolicies;

namespace PrireNor.Rules.Tests
{
    /// <summary>
    /// The policy catalog as 018's IPolicyManager hands it to the rules part (value objects per
    /// policy, version and parent), and the scope a case gives to the vocabulary. The program's
    /// WebAppPolicyManager is built on it and registered as the service CVocabulary looks up.
    /// </summary>
    internal sealed class Catalog : IInterceptor
    {
        /// <summary>
        /// One catalog for the whole process; every test that uses Instance shares the same
        /// dictionaries and manager.
        /// </summary>
        private static Catalog _instance;
        /// <summary>
        /// Built on the first read of Instance.
        /// </summary>
        public static Catalog Instance => _instance ?? (_instance = Install());

        public readonly Dictionary<string, PolicyVO> Policies = new Dictionary<string, PolicyVO>();
        public readonly Dictionary<Guid, ArrayList> Versions = new Dictionary<Guid, ArrayList>();
        /// <summary>Items by "parent guid/kind", kind being Rule, RuleTable, DecisionTable or Precondition.</summary>
        public readonly Dictionary<string, ArrayList> Items = new Dictionary<string, ArrayList>();
        public readonly Dictionary<Guid, VocabularyDefinition> Definitions = new Dictionary<Guid, VocabularyDefinition>();
        public IWebAppPolicyManager Manager;

        private static Catalog Install()
        {
            var catalog = new Catalog();
            // A proxy without a target: every IPolicyManager call goes to Intercept, and there is
            // no other implementation behind it.
            var policyManager = new ProxyGenerator().CreateInterfaceProxyWithoutTarget<IPolicyManager>(catalog);
            var type = typeof(IWebAppPolicyManager).Assembly.GetType("PrireNor.Rules.BusinessPolicies.WebAppPolicyManager");
            // NonPublic is included so a constructor that is not public can still be used; the
            // proxy is passed along with null.
            catalog.Manager = (IWebAppPolicyManager)Activator.CreateInstance(type, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic,
                null, new object[] { policyManager, null }, null);
            return catalog;
        }

        /// <summary>The manager is the service the vocabulary asks the locator for.</summary>
        public static void Register()
        {
            var injector = new SimpleInjectorImplementation();
            // Each call replaces the global injector with one that holds only this manager.
            injector.RegisterInstance<IWebAppPolicyManager>(Instance.Manager);
            ServiceLocatorInstance.Instance.Injector = injector;
        }

        public void Intercept(IInvocation invocation)
        {
            // The arguments are read by position, in the order of the intercepted method's
            // parameters.
            var a = invocation.Arguments;
            switch (invocation.Method.Name)
            {
                case "LoadPolicyByName":
                    // An unknown name throws KeyNotFoundException from the dictionary.
                    invocation.ReturnValue = Policies[(string)a[0]];
                    return;
                case "LoadPolicy":
                    // First throws InvalidOperationException when no policy has the Guid.
                    invocation.ReturnValue = Policies.Values.First(p => p.Guid == (Guid)a[0]);
                    return;
                case "LoadPolicyVersion":
                    // Flattens the version lists of every policy, so a version Guid is found
                    // whichever policy owns it.
                    invocation.ReturnValue = Versions.Values.SelectMany(v => v.Cast<PolicyVersionVO>()).First(v => v.Guid == (Guid)a[0]);
                    return;
                case "GetPolicyVersions":
                    invocation.ReturnValue = Versions[(Guid)a[0]];
                    return;
                // Item lists are answered from the first two arguments; see ItemsOf.
                case "GetPolicyRules": invocation.ReturnValue = ItemsOf(a, "Rule"); return;
                case "GetPolicyRuleTables": invocation.ReturnValue = ItemsOf(a, "RuleTable"); return;
                case "GetDecisionTables": invocation.ReturnValue = ItemsOf(a, "DecisionTable"); return;
                case "GetPreconditions": invocation.ReturnValue = ItemsOf(a, "Precondition"); return;
                case "LoadVocabularyDefinition":
                    // An id the catalog does not hold fails there, as 018's mapper does on a null object.
                    invocation.ReturnValue = Definitions[(Guid)a[0]];
                    return;
            }
            // Any other method throws, so code that reaches an unexpected call fails at once
            // rather than getting a default.
            throw new NotSupportedException(invocation.Method.Name);
        }

        private ArrayList ItemsOf(object[] a, string kind)
        {
            // The second argument wins when it is not Guid.Empty. Example: (policy, Guid.Empty)
            // reads the items under the policy's key, and (policy, version) reads the version's. A
            // key with no items gives a new empty list, never null.
            var parent = (Guid)a[1] != Guid.Empty ? (Guid)a[1] : (Guid)a[0];
            return Items.TryGetValue(parent + "/" + kind, out var items) ? items : new ArrayList();
        }

        /// <summary>A policy with one version; returns the version to hang items on.</summary>
        public PolicyVersionVO AddPolicy(string name)
        {
            // The policy gets a new Guid, and its single version number 1 points back to it
            // through GuidPolicy.
            var policy = new PolicyVO(0, name, name, "", 0, 0, 0, 0) { Guid = Guid.NewGuid() };
            var version = new PolicyVersionVO(1, 1, 0) { Guid = Guid.NewGuid(), GuidPolicy = policy.Guid };
            // Adding the same name again replaces the policy and its version list.
            Policies[name] = policy;
            Versions[policy.Guid] = new ArrayList { version };
            return version;
        }

        public void Add(Guid parent, string kind, PolicyItemVO item)
        {
            // The list for a "parent/kind" key is created on the first item, so later items append
            // to it in order.
            if (!Items.TryGetValue(parent + "/" + kind, out var items))
                Items[parent + "/" + kind] = items = new ArrayList();
            items.Add(item);
        }

        /// <summary>A definition read from or written to the case at a path.</summary>
        public DefinitionVO Path(string path, EDataType type, EDestinationUse use) =>
            Define(EDefinitionType.XPath, path, null, type, use);

        /// <summary>A constant of the vocabulary.</summary>
        public DefinitionVO Constant(string name, string value, EDataType type) =>
            Define(EDefinitionType.Constant, "", value, type, EDestinationUse.Get, name);

        private DefinitionVO Define(EDefinitionType kind, string path, string value, EDataType type, EDestinationUse use, string name = null)
        {
            // A definition without a name is named after its path.
            name = name ?? path;
            var guid = Guid.NewGuid();
            // The stored definition and the returned value object share one Guid, so
            // LoadVocabularyDefinition can find the definition from the value object.
            Definitions[guid] = new VocabularyDefinition(0, 0, kind, name, name, "", path, value, type, use, 0, 0, 0) { Guid = guid };
            return new DefinitionVO(0, name, name, "", type, use, 0) { Guid = guid };
        }

        /// <summary>
        /// Answers the registered operator whose Expression matches exactly, so tests use the same
        /// object the rules compare with.
        /// </summary>
        public static OperatorVO Op(string expression)
        {
            foreach (OperatorVO op in OperatorManager.getInstance().getOperators())
                if (op.Expression == expression)
                    return op;
            // Without a match, a Normal operator is built with the expression in every text field;
            // it is not added to the manager.
            return new OperatorVO(0, expression, expression, expression, EConditionType.Normal);
        }

        /// <summary>The case the policy runs on: its values by path.</summary>
        public static IXPathable Case(Dictionary<string, object> values) =>
            new ProxyGenerator().CreateInterfaceProxyWithoutTarget<IXPathable>(new CaseData(values));

        private sealed class CaseData : IInterceptor
        {
            private readonly Dictionary<string, object> _values;
            /// <summary>
            /// The dictionary is kept, not copied, so values set through the proxy are visible to
            /// the caller.
            /// </summary>
            public CaseData(Dictionary<string, object> values) { _values = values; }

            public void Intercept(IInvocation invocation)
            {
                // The path is the first argument of both getXPath and setXPath.
                var path = (string)invocation.Arguments[0];
                // An unknown path reads as null, while setXPath stores its second argument, adding
                // or replacing the path's value.
                if (invocation.Method.Name == "getXPath")
                    invocation.ReturnValue = _values.TryGetValue(path, out var value) ? value : null;
                else if (invocation.Method.Name == "setXPath")
                    _values[path] = invocation.Arguments[1];
                else
                    throw new NotSupportedException(invocation.Method.Name);
            }
        }
    }
}
