/*
 * Contract for a typed cache keyed by prefix and key, letting query processors read, store and
 * check cached results.
 */
namespace PrireNor.WFES.Query.Processor
{
    internal interface IQueryCacheManager<T> where T : class
    {
        T GetCachedData(string prefix, string key);
        void SaveData(T data, string prefix, string key, bool isQueryForm);
        bool IsCachingData(string prefix, string key);
    }
}
