/*
 * Maps a provider type to the facade implementation that the injection container builds: SqlServer
 * goes to ExtractFacadeSqlServer and Oracle to ExtractFacadeOracle.
 */
using System.Collections.Generic;
using Prirenor.DA.Defs;
using Prirenor.Injection;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;

namespace Prirenor.DataStore.Extract
{
	[DefaultInterfaceImplementation(LifetimeScope = Prirenor.Injection.Attributes.LifetimeScopeType.LifetimeScoped)]
	internal class ExtractFacadeFactoryKeyTypeMapping : FactoryBase<EProviderType, IExtractFacade>, IExtractFacadeFactory
	{
		public ExtractFacadeFactoryKeyTypeMapping(IDependencyInjector injector) : base(injector)
		{
		}

		/// <summary>
		/// A new dictionary is built on each read, and only these two provider types have a
		/// binding.
		/// </summary>
		protected override Dictionary<EProviderType, Bind.TypeBinding<IExtractFacade>> Types
		{
			get
			{
				return new Dictionary<EProviderType, Bind.TypeBinding<IExtractFacade>>()
				{
					{ EProviderType.SqlServer, Bind.To<ExtractFacadeSqlServer>() },
					{ EProviderType.Oracle, Bind.To<ExtractFacadeOracle>() },
				};
			}
		}
	}
}
