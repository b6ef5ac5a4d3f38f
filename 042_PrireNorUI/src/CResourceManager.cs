/*
 * Provides one shared ResourceManager whose GetString(name) asks the IResourceCatalog service from
 * the service locator on each call, not resource files. The private constructor makes RM the only
 * instance.
 */
using System.Resources;
using Prirenor.Injection;
using ServiceLocator = Prirenor.Injection.ServiceLocator;
using PrireNor.Defs.AppDomains.Interfaces;

namespace PrireNor.UI.WFBase
{
	public class CResourceManager : ResourceManager
	{
		private static CResourceManager resourceManager = new CResourceManager();

        private CResourceManager() { }
        
        public static CResourceManager RM
        {
            get { return resourceManager; }
        }
		public override string GetString(string name)
		{
			return ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetResource(name);
		}
		
	}
}
