using System;
namespace PrireNor.Cache
{
	/// <summary>
	/// Notifies an application before a cache item is removed from the ICacheStorage
	/// </summary>
	[Serializable]
	public delegate void CacheItemRemovedCallback(string prefix, string key, CacheItemRemoveCause cause);
}
