/*
 * Contract for turning query key-value pairs and a user id into a cache key string.
 */
using Prirenor.DA.Defs;
using PrireNor.EntityManager;
using System.Collections.Specialized;
using PrireNor.EntityManager.Util;

namespace PrireNor.WFES.Query.Processor
{
    public interface IQueryProcessorFacade
    {
        string GetCacheQueryStringKey(NameValueCollection nvKeyValuesList, int userId);
    }
}
