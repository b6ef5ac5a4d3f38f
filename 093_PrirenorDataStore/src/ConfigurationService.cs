/*
 * Builds a CConfiguration from a provider type and connection string, returning null when the
 * connection string is null or empty, and turns such a configuration into an IDataProvider through
 * the CDataServiceFactory database factory.
 */
using Prirenor.DA;
using Prirenor.Injection.Attributes;

namespace Prirenor.DataStore
{

	[DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
	public class ConfigurationService : IConfigurationService
	{
		public CConfiguration GetConfiguration(string connnectionString, string providerType)
		{
			CConfiguration configuration = null;
			if (!string.IsNullOrEmpty(connnectionString))
			{
				configuration = new CConfiguration(providerType, connnectionString);
			}
			return configuration;
		}

		public IDataProvider GetDataProvider(CConfiguration configuration)
		{
			return CDataServiceFactory.getDatabaseFactory().createDataProvider(configuration);
		}
	}
}
