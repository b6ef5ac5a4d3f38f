/*
 * Holds an extract facade chosen by the target's provider type, but only when the
 * IsDatamartEnabled setting is on; otherwise ExtractFacade stays null.
 */
using Prirenor.Injection.Attributes;

namespace Prirenor.DataStore.Extract
{
	[DefaultLifetimeScope(LifetimeScopeType.LifetimeScoped)]
	public class DatamartExtractKey
	{
		
		public DatamartExtractKey(IExtractFacadeFactory extractFacadeFactory, Prirenor.DA.CConfiguration configuration)
		{
			if (ExtractKeyLogicSelector.GetBusinessKeyLogic())
			{
				ExtractFacade = extractFacadeFactory.GetInstance(configuration.ProviderType);
			}
		}

		internal IExtractFacade ExtractFacade { get; private set; }
	}
}
