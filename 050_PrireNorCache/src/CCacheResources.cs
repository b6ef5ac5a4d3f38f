/*
 * Looks up localized cache messages, such as the key-error texts thrown by CCacheManagerBase. They
 * come from one shared instance created on first access to ResourceManager. The indexer returns
 * the string for the current culture, and null when the resource has no such name.
 */
using System.Resources;
using System.Globalization;

namespace PrireNor.Cache
{
	public class CCacheResources
	{
		#region Attributes
		private static CCacheResources resource;

		private ResourceManager cachingResourceManager;

		private string constantValue;
		#endregion Attributes

		#region Constructors
		private CCacheResources()
		{
			// Strings come from the CacheManagerText resource in this assembly, named under
			// CCacheManager's namespace, for example "PrireNor.Cache.CacheManagerText".
			cachingResourceManager = new ResourceManager(typeof(CCacheManager).Namespace + ".CacheManagerText", this.GetType().Assembly);
		}
		#endregion Constructors

		#region Indexers
		public string this[string key]
		{
			get
			{
				// The last string looked up is also kept in constantValue.
				constantValue = cachingResourceManager.GetString(key, CultureInfo.CurrentCulture);
				return constantValue;
			}
		}
		#endregion Indexers

		#region Properties
		public static CCacheResources ResourceManager
		{
			get
			{
				if (resource == null)
				{
					resource = new CCacheResources();						
					return resource;
				}
				else
				{
					return resource;
				}
			}
		}
		#endregion
	}
}
