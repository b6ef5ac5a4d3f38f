/*
 * A single shared ResourceManager, reached through RM, whose GetString ignores its own resources
 * and returns the text that the service locator's IResourceCatalog gives for the name.
 */
using System.Resources;
using Prirenor.Injection;
using PrireNor.Defs.AppDomains.Interfaces;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.Render.Util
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
