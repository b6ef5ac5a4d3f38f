using Prirenor.DA.Defs;

namespace Prirenor.DA
{
    /// <summary>
    /// Factory that builds providers and database constants for a provider type.
    /// </summary>
    public interface IDataServiceFactory
    {
        /// <summary>
        /// Creates a data provider using given configuration
        /// </summary>
        /// <returns></returns>
        IDataProvider createDataProvider();

        /// <summary>
        /// Creates a DataProvider for the selected database type
        /// </summary>
        /// <param name="eProviderType"></param>
        /// <returns></returns>
        IDataProvider createEmptyDataProvider(EProviderType eProviderType);

        /// <summary>
        /// sConnectionInfo supplies the connection details instead of the stored configuration.
        /// </summary>
        IDataProvider createCustomDataProvider(EProviderType eProviderType, string sConnectionInfo);

        /// <summary>
        /// Creates a DataProvider usg the given configuration
        /// </summary>
        /// <param name="oConfiguration"></param>
        /// <returns></returns>
        IDataProvider createDataProvider(CConfiguration oConfiguration);

        /// <summary>
        /// Creates a DataProvider usg the given configuration wich retrieves numbers in an OracleNumber object
        /// </summary>
        /// <param name="oConfiguration"></param>
        /// <returns></returns>
        IDataProvider createDataProviderOracleNumber(CConfiguration oConfiguration);

        /// <summary>
        /// This method provides Database properties or constants to be used based on the
        /// underlying database type given on oConfiguration.
        /// </summary>
        /// <param name="eProviderType"></param>
        /// <returns></returns>
        IDatabaseConstants GetDatabaseConstantsByType(EProviderType eProviderType);
    }
}
