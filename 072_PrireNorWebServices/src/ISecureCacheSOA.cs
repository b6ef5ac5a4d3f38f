/*
 * Declares a WCF service contract of eight operations. One takes an array of CWSCache's CacheEntry
 * type, one takes a prefix and key string pair, and the rest take no arguments. Only
 * cleanUpRuleCache returns a value, a Boolean.
 */
using System;
using System.ServiceModel;
using static PrireNor.Web.Services.CWSCache;

namespace PrireNor.Web.Services
{
	[ServiceContract]	
	public interface ISecureCacheSOA
	{
		[OperationContract]
		void CleanUpCacheEntries(CacheEntry[] entries);

		[OperationContract]
		void CleanUpCache(String sPrefix, String sKey);

		[OperationContract]
		Boolean cleanUpRuleCache();

		[OperationContract]
		void ReleaseLocalizationResources();

		[OperationContract]
		void CleanRenderCache();

		[OperationContract]
		void cleanParameters();

		[OperationContract]
		void CleanTracing();

		[OperationContract]
		void UpdatePortal();

	}
}
