using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Prirenor.AutoTesting.Scenario.RecorderProcessor.ScenarioBuilder;
using Prirenor.Injection.Applications;
using Prirenor.Injection.MapFactory;
using Prirenor.Injection.Registration;
using Prirenor.MD.Metadata;
using Prirenor.MD.Persistence;
using Prirenor.MD.PersistenceServices;
using Prirenor.MD.Services;
using Vision.DA;

namespace Prirenor.AutoTesting.UI
{
    internal class AutoTestingApplicationBuilder : IApplicationBuilder<AutoTestingApplication>
    {
        private readonly CConfiguration _databaseConfiguration;

        internal AutoTestingApplicationBuilder(CConfiguration configuration)
        {
            _databaseConfiguration = configuration;
        }

        public List<IModule> GetApplicationModules()
        {
            return new List<IModule>
            {
                new DummyWorkspaceModule(),
                new MetadataServicesModule(_databaseConfiguration, Bind.To<EmptyXPathParser>()),
                new AutoTestingModule(),
                new AutoTestingUIModule(),
                new PersistenceServiceModule()
            };
        }

        [ExcludeFromCodeCoverage]
        private class EmptyXPathParser : IGlobalXPathParser
        {
            public System.Collections.Generic.List<Prirenor.MD.Catalog.XPathPointer> Serialize(System.Guid referer, string xpath, Prirenor.MD.Catalog.XpathContext context, out string result)
            {
                throw new System.NotSupportedException();
            }

            public System.Collections.Generic.List<Prirenor.MD.Catalog.XPathPointer> Serialize(System.Guid referer, string xpath, Prirenor.MD.Catalog.XPathContext context, out string result)
            {
                throw new System.NotSupportedException();
            }

            public System.Collections.Generic.List<Prirenor.MD.Catalog.XPathPointer> SerializeFilter(System.Guid referer, string filter, Prirenor.MD.Catalog.XpathContext context, out string result)
            {
                throw new System.NotSupportedException();
            }

            public string Deserialize(string xpathPointerFormat, System.Collections.Generic.List<Prirenor.Catalog.Entities.Reference> references)
            {
                throw new System.NotSupportedException();
            }
        }
    }

}
