using System;
using System.Collections.Generic;
using System.IO;
using PrireNor.Cache;
using PrireNor.ComponentLibrary;
using PrireNor.Defs;
using PrireNor.Defs.BAEnvironment;
using PrireNor.Rules.ExceptionManagement;
using PrireNor.Web.Interfaces.BusinessRules;
using Prirenor.DependencyInjector;
using Prirenor.Injection.ServiceLocator;
using Xunit;
using MetadataComponentLibrary = Prirenor.Metadata.ComponentLibrary.ComponentLibrary;

namespace PrireNor.Rules.Tests
{
    /// <summary>
    /// The rule engine runs a rule as RulesManager calls it, on a library loader with no
    /// installed libraries. The rule context is compiled with Microsoft.JScript, which Mono does
    /// not ship, so a rule that reaches the script fails there.
    /// </summary>
    [Collection("Rules")]
    public class RuleEngineTests : IDisposable
    {
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "rules-" + Guid.NewGuid().ToString("N"));

        public RuleEngineTests()
        {
            Directory.CreateDirectory(_dir);
            var injector = new SimpleInjectorImplementation();
            injector.RegisterInstance<IComponentManagerFactory>(new Libraries());
            ServiceLocatorInstance.Instance.Injector = injector;
            CCacheManager.GlobalCache.Add("LBL", "0", new CLibraryLoader(true, _dir));
        }

        public void Dispose()
        {
            CCacheManager.GlobalCache.Remove("LBL", "0");
            Directory.Delete(_dir, true);
        }

        [Fact]
        public void RuleIsProcessedAndItsEvaluationFailureNamesTheRule()
        {
            var rule = new CRule(1, "AmountOver10", "Amount over 10", "", "Fam", "<Amount> > 10");

            // One non-entity parameter passes without running the script.
            Assert.Equal(true, CRuleEngine.processRule(rule, new object[] { "ctx" }));
            // Without a compiled rule context the evaluation fails as a rule error carrying its name.
            var e = Assert.Throws<RuleException>(() => CRuleEngine.evalRule(rule, (object[])null));
            Assert.Contains("AmountOver10", e.Message);
        }

        private sealed class Libraries : IComponentLibraryManager, IComponentManagerFactory
        {
            public override List<MetadataComponentLibrary> getComponentLibraries() => new List<MetadataComponentLibrary>();
            public IComponentLibraryManager GetInstance(ManagerType key) => key == ManagerType.COMPONENTLIB ? this : null;
            public bool TryGetInstance(ManagerType key, out IComponentLibraryManager instance) => (instance = GetInstance(key)) != null;
            public Dictionary<ManagerType, IComponentLibraryManager> GetAllInstances() => new Dictionary<ManagerType, IComponentLibraryManager> { { ManagerType.COMPONENTLIB, this } };
            public IComponentLibraryManager GetInstance(ManagerType key, params Func<object, object>[] assistedFields) => GetInstance(key);
        }
    }
}
