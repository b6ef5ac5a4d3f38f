/*
 * Builds a query cache key by creating a new QueryProcessorHelper for each call and returning its
 * result unchanged.
 */
using System.Collections.Specialized;

namespace PrireNor.WFES.Query.Processor
{
    public class QueryProcessorFacade : IQueryProcessorFacade
    {
        public string GetCacheQueryStringKey(NameValueCollection nvKeyValuesList, int userId)
        {
            var helper = new QueryProcessorHelper();
            return helper.GetCacheQueryStringKey(nvKeyValuesList, userId);
        }
    }
}
