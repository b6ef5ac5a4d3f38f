/*
 * Declares factory methods that build IDataProvider instances from defaults, a provider type, a
 * type plus connection text, or a CConfiguration, and look up IDatabaseConstants by provider type.
 */
using Vision.Defs;


namespace Vision.DA
{
    public interface IDataServiceFactory
    {
        IDataProvider createDataProvider(
            );

        IDataProvider createEmptyDataProvider(EProviderType eProviderType);
        IDataProvider createCustomDataProvider(EProviderType eProviderType, string sConnectionInfo);
        IDataProvider createDataProvider(Vision.DA.CConfiguration oConfiguration);
        IDataProvider createDataProviderOracleNumber(Vision.DA.CConfiguration oConfiguration);

        IDatabaseConstants GetDatabaseConstantsByType(Vision.Defs.EProviderType eProviderType);
    }
}
