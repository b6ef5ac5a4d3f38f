using System;
using System.Collections.Generic;
using Prirenor.DependencyInjector;
using Prirenor.MD.Deployment;
using Prirenor.RulesAnalysis;
using Prirenor.RulesAnalysis.Loaders;
using Xunit;

namespace Prirenor.Catalog.XPath.Tests
{
    /// <summary>
    /// Rule synthesis: a stored rule is written back with the names of the objects it refers
    /// to, which the name loader the program registers reads from the catalog. Seam: the catalog
    /// loader (the catalog's table).
    /// </summary>
    public class RuleSynthesisTests : IDisposable
    {
        private static readonly Guid Discount = new Guid("33333333-3333-3333-3333-333333333333");
        private static readonly Guid Client = new Guid("44444444-4444-4444-4444-444444444444");

        private readonly SimpleInjectorImplementation _injector = new SimpleInjectorImplementation();
        private readonly Dictionary<Guid, CatalogObject> _catalog = new Dictionary<Guid, CatalogObject>
        {
            { Discount, new CatalogObject(Discount, "Discount", Objects.BR_Rule) },
            { Client, new CatalogObject(Client, "Client", Objects.Entity) }
        };

        public RuleSynthesisTests()
        {
            _injector.RegisterDefaultInterfaceImplementations(typeof(GlobalXPathParserModule).Assembly, typeof(GlobalXPathParserModule).Namespace);
            _injector.RegisterInstance<ILoader>(new Fake<ILoader>()
                .On("ExistsById", a => _catalog.ContainsKey((Guid)a[0]))
                .On("GetById", a => _catalog[(Guid)a[0]]).Object);
        }

        public void Dispose() => _injector.Dispose();

        private RuleAnalyzerManager Manager() => new RuleAnalyzerManager(new ReferenceSolver(), _injector.Resolve<IObjNameLoader>());

        // A boolean rule comes back with its xpath and the catalog name of the rule it calls.
        [Fact]
        public void ABooleanRuleGetsTheNamesOfItsReferences()
        {
            var rule = Manager().SynthesizeRule(
                "<booleanExpression><xPathElement value=\"{xpath:0}\" /><function id=\"" + Discount + "\" name=\"{ref:0}\" /></booleanExpression>",
                new List<string> { "Client.Name" }, new List<Guid> { Discount });

            Assert.Equal("<booleanExpression><xPathElement value=\"Client.Name\" /><function id=\"" + Discount + "\" name=\"Discount\" /></booleanExpression>", rule);
        }

        // In a script a library rule is an identifier and any other object a quoted name.
        [Fact]
        public void AScriptQuotesObjectNamesButNotRules()
        {
            var rule = Manager().SynthesizeRule("var e = {ref:1}; {ref:0}(e);", new List<string>(), new List<Guid> { Discount, Client });

            Assert.Equal("var e = \"Client\"; Discount(e);", rule);
        }

        // A reference the catalog does not hold is refused with its id.
        [Fact]
        public void AMissingReferenceIsRefused()
        {
            var missing = Guid.NewGuid();
            var error = Assert.Throws<ArgumentException>(() => Manager().SynthesizeRule("{ref:0}", new List<string>(), new List<Guid> { missing }));
            Assert.Contains(missing.ToString(), error.Message);
        }
    }
}
