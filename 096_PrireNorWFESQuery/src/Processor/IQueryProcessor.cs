/*
 * Executes a query from a name-value collection into a DataSet, returns the base query as an out
 * parameter, and can take an optional cache manager.
 */
using PrireNor.WFES.Query.Engine;
using System.Collections.Specialized;
using System.Data;

namespace PrireNor.WFES.Query.Processor
{
    internal interface IQueryProcessor
	{
        DataSet ExecuteQuery(out CBaseQuery baseQuery, NameValueCollection nvKeyValuesList);
        DataSet ExecuteQuery(out CBaseQuery baseQuery, NameValueCollection nvKeyValuesList, IQueryCacheManager<DataSet> cacheManager);
    }
}
