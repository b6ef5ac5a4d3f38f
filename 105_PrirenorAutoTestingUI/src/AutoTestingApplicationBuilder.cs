/*
 * Builds the dependency-injection module list for the auto-testing application from one database
 * configuration. The class keeps its list in the Prirenor.Injection module type, and the explicit
 * interface method converts it for the Commons builder contract. The metadata services get a
 * parser whose every member throws, and the workspace module registers a manager that also throws.
 * The application therefore runs without XPath or workspace support.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Prirenor.Injection.MapFactory;
using Prirenor.Injection.Registration;
using Prirenor.MD.Persistence;
using Prirenor.MD.PersistenceServices;
using Prirenor.MD.Services;
using PrireNor.Commons.DependencyInjection.Applications;
using Vision.DA;

namespace Prirenor.AutoTesting.UI
{
    internal class AutoTestingApplicationBuilder : IApplicationBuilder<AutoTestingApplication>
    {
        /// <summary>
        /// Feeds both the metadata services and, after conversion, the persistence services; it
        /// stays the same for the builder's lifetime.
        /// </summary>
        private readonly CConfiguration _databaseConfiguration;

        internal AutoTestingApplicationBuilder(CConfiguration configuration)
        {
            _databaseConfiguration = configuration;
        }

        /// <summary>
        /// Passes every module through InjectionModuleAdapter.Adapt, keeping the order produced by
        /// GetApplicationModules.
        /// </summary>
        List<PrireNor.Commons.DependencyInjection.Modules.IModule> IApplicationBuilder<AutoTestingApplication>.GetApplicationModules()
        {
            return GetApplicationModules().ConvertAll(InjectionModuleAdapter.Adapt);
        }

        /// <summary>
        /// Returns a new list on every call, so each caller gets its own module instances.
        /// </summary>
        public List<IModule> GetApplicationModules()
        {
            return new List<IModule>
            {
                new DummyWorkspaceModule(),
                new MetadataServicesModule(_databaseConfiguration, Bind.To<EmptyXPathParser>()),
                new AutoTestingModule(),
                new AutoTestingUIModule(),
                new PersistenceServiceModule(new Prirenor.DA.CConfiguration((Prirenor.DA.Defs.EProviderType)_databaseConfiguration.ProviderType, _databaseConfiguration.ConnectionString))
            };
        }

        /// <summary>
        /// Satisfies IGlobalXPathParser for MetadataServicesModule without parsing anything: every
        /// method and the IsUpgrading setter throw NotSupportedException, so any XPath
        /// serialization or validation reached through it fails at once.
        /// </summary>
        [ExcludeFromCodeCoverage]
        private class EmptyXPathParser : IGlobalXPathParser
        {
            public System.Collections.Generic.List<Prirenor.MD.Catalog.XPathPointer> Serialize(System.Guid referer, string xpath, Prirenor.MD.Persistence.XpathContext context, out string result)
            {
                throw new System.NotSupportedException();
            }

            public System.Collections.Generic.List<Prirenor.MD.Catalog.XPathPointer> Serialize(System.Guid referer, string xpath, Prirenor.MD.Persistence.XPathContext context, out string result)
            {
                throw new System.NotSupportedException();
            }

            public System.Collections.Generic.List<Prirenor.MD.Catalog.XPathPointer> SerializeFilter(System.Guid referer, string filter, Prirenor.MD.Persistence.XpathContext context, out string result)
            {
                throw new System.NotSupportedException();
            }

            public string Deserialize(string xpathPointerFormat, System.Collections.Generic.List<Prirenor.Catalog.Entities.Reference> references)
            {
                throw new System.NotSupportedException();
            }

            public bool IsUpgrading
            {
                set { throw new System.NotSupportedException(); }
            }

            public bool ValidateXpath(System.Guid referer, string xpath, Prirenor.MD.Persistence.XpathContext context, out int? referenceType, Prirenor.RulesAnalysis.Cache.XPathReferenceCache cache)
            {
                throw new System.NotSupportedException();
            }

            public bool ValidateXPath(System.Guid context, string xpath, Prirenor.RulesAnalysis.Cache.XPathReferenceCache cache)
            {
                throw new System.NotSupportedException();
            }

            public System.Guid? FindGuidOfLastXpathElement(System.Guid context, string xpath, Prirenor.RulesAnalysis.Cache.XPathReferenceCache cache)
            {
                throw new System.NotSupportedException();
            }

            public System.Collections.Generic.Stack<object> FindStackOfXpathElement(System.Guid baseElementGuid, string expression, Prirenor.RulesAnalysis.Cache.XPathReferenceCache cache = null)
            {
                throw new System.NotSupportedException();
            }
        }
    }

}
