namespace PrireNor.Cache
{
	/// <summary>
	/// Specifies the reason a cache item was removed.
	/// </summary>
	public enum CacheItemRemoveCause
	{
		/// <summary>Indicates that the <see cref="PrireNor.Cache.CCacheService" /> removed the item because its expiration period has passed.</summary>
		Expired = 0,
		/// <summary>Indicates that the <see cref="PrireNor.Cache.CCacheService" /> removed the item because of calling the Remove method of CCacheService.</summary>
		Removed = 1,
		/// <summary>Indicates that the <see cref="PrireNor.Cache.CCacheService" /> removed the item to free memory.</summary>
		Scavenged = 2,
	}
}
