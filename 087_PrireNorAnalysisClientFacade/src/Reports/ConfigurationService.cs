using Prirenor.Injection.Attributes;
using Prirenor.Settings;
using Prirenor.DA;
using Prirenor.DA.Defs;

namespace PrireNor.Analysis.ClientFacade.Reports
{
    /// <summary>
    /// Concrete strategy used to read the configuration params
    /// Used as default when custom database is not defined
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
    public class ConfigurationService : IConfigurationService
    {
        /// <summary>
        /// Returns the data provider defined in order te execute the queries
        /// </summary>
        /// <returns></returns>
        public IDataProvider GetDataProvider()
        {
            // A custom analysis database is used only when both settings are present; otherwise
            // the default configuration is used.
            IDataProvider provider = null;

            // Validates the custom data provider
            if (CSettingsFactory.Settings["AnalysisPROVIDERTYPE"] != null 
                    && CSettingsFactory.Settings["AnalysisDSNDB"] != null)
            {
                provider = CDataServiceFactory.getDatabaseFactory().createCustomDataProvider(
                    EProviderTypeNames.GetProviderTypeByName(CSettingsFactory.Settings["AnalysisPROVIDERTYPE"]),
                    CSettingsFactory.Settings["AnalysisDSNDB"]);
            }
            else
            {
                provider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);
            }

            return provider;
        }

        public bool IsAnalysisDatabase()
        {
            // Must stay in line with the check in GetDataProvider.
            return CSettingsFactory.Settings["AnalysisPROVIDERTYPE"] != null 
                    && CSettingsFactory.Settings["AnalysisDSNDB"] != null;
        }
    }
}
