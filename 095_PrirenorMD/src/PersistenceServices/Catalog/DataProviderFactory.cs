/*
 * Builds data providers for the database configuration supplied by the injected configuration
 * provider. GetDataProvider reads the configuration and passes it to CreateDataProvider.
 * CreateDataProvider goes through the static database factory, fails on a null factory or
 * provider, and then only ever raises the command timeout, never lowers it.
 */
using System;
using Prirenor.DA;
using Prirenor.MD.Persistence;
using Prirenor.Injection.Attributes;

namespace Prirenor.MD.PersistenceServices.Catalog
{
	[DefaultInterfaceImplementation (LifetimeScope = LifetimeScopeType.Singleton)]		
	public class DataProviderFactory : IDataProviderFactory
	{
		private readonly IDataBaseConfigurationProvider _dataBaseConfigurationProvider;
		private IDataProviderProvider _dataProviderProvider;

		public DataProviderFactory(IDataBaseConfigurationProvider dataBaseConfigurationProvider, IDataProviderProvider dataProviderProvider)
		{
			_dataBaseConfigurationProvider = dataBaseConfigurationProvider;
			_dataProviderProvider = dataProviderProvider;
		}

		public IDataProvider GetDataProvider()
		{
			return CreateDataProvider(GetConfiguration());
		}

		public CConfiguration GetConfiguration()
		{
			return _dataBaseConfigurationProvider.GetDatabaseConfiguration();
		}

		public IDataProvider CreateDataProvider(CConfiguration configuration)
		{
			// A null factory or a null provider is raised as a NullReferenceException with a
			// message, not returned, so callers never get null back.
			var factory = CDataServiceFactory.getDatabaseFactory();
			if(factory == null)
				throw new NullReferenceException("Error getting data service factory");
			var dataProvider = factory.createDataProvider(configuration);
			if(dataProvider == null)
				throw new NullReferenceException("Error creating dataProvider");

			int cmdtimeout = _dataProviderProvider.GetCommandTimeOut();
			// Only a larger configured timeout replaces the provider's own value: for example, a
			// default of 30 with a configured 60 gives 60, while a configured 10 leaves 30.
			if(cmdtimeout > dataProvider.CommandTimeout)
				dataProvider.CommandTimeout = cmdtimeout;
			
			return dataProvider;
		}
	}
}
