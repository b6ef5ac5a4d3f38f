/*
 * Supplies the building blocks from which factories compose policies. Each method returns a
 * delegate over a DataCacheManager.Context, and factories chain these with + into multicast
 * delegates. Local storage holds the values, while the context's cacheService holds a
 * sliding-expiration entry under the same prefix and key. For that reason, storing and expiring
 * are used as a pair, and so are removing locally and removing the expiration. Subscription
 * tracking works on the context's subscribersByPrefix map.
 */
using System;
using System.Globalization;
using System.Threading.Tasks;

using PrireNor.Cache.Expirations;

namespace PrireNor.Cache.DataCachePolicies
{
    /// <summary>
    /// Store common cache policy behavior (i.e. expire into a particular cache store)
    /// </summary>
    public class DataCachePolicyBehaviors
    {
        private const String COMPOSITE_KEY_TEMPLATE = "{0}.{1}";
        private const String ALL_KEYS_TEMPLATE = "{0}.*";

        private static readonly SubscriberCommand DELETE_COMMAND = new SubscriberCommand {command = "delete"};

        /// <summary>
        /// Reads local storage first and calls the remote function only on a null result. A remote
        /// hit is copied to local storage with a sliding expiration of timeUntilExpire, so later
        /// reads stay local. A stored null cannot be told apart from a miss.
        /// </summary>
        public static Func<String, String, DataCacheManager.Context, Object> CascadeGet(Func<String, String, DataCacheManager.Context, Object> localFunction, Func<String, String, DataCacheManager.Context, Object> remoteFunction, TimeSpan timeUntilExpire)
        {
            return (prefix, key, context) =>
            {
                var fetchedObject = localFunction(prefix, key, context);
                if (fetchedObject == null)
                {
                    fetchedObject = remoteFunction(prefix, key, context);
                    if (fetchedObject != null)
                    {
                        StoreLocal()(prefix, key, fetchedObject, timeUntilExpire, context);
                        ExpireLocal(timeUntilExpire)(prefix, key, fetchedObject, timeUntilExpire, context);
                    }
                }

                return fetchedObject;
            };
        }

        /// <summary>
        /// Runs the action synchronously when invoked and returns an already completed task, so an
        /// exception from the action is thrown to the caller instead of faulting the task.
        /// </summary>
        public static Func<String, String, object, TimeSpan?, DataCacheManager.Context, Task> TaskFuncFromPutAction(Action<String, String, object, TimeSpan?, DataCacheManager.Context> action)
        {
            return (prefix, key, theObject, timeSpan, context) =>
            {
                action(prefix, key, theObject, timeSpan, context);
                return Task.FromResult(true);                    
            };
        }

        public static Func<String, String, DataCacheManager.Context, Task> TaskFuncFromRemoveAction(Action<String, String, DataCacheManager.Context> action)
        {
            return (prefix, key, context) =>
            {
                action(prefix, key, context);
                return Task.FromResult(true);
            };
        }

        public static Func<String, String, DataCacheManager.Context, Object> GetFromLocal()
        {
            return (prefix, key, context) => { return context.localStorage.GetData(prefix, key); };
        }

        public static Action<String, String, DataCacheManager.Context> RemoveExpireLocal()
        {
            return (prefix, key, context) => context.cacheService.Remove(prefix, key);
        }

        public static Action<String, String, DataCacheManager.Context> RemoveLocal()
        {
            return (prefix, key, context) => context.localStorage.Remove(prefix, key);
        }

        public static Action<String, String, Object, TimeSpan?, DataCacheManager.Context> StoreLocal()
        {
            // The expiration argument is ignored here; expiry is kept only by the matching
            // ExpireLocal entry in the cache service.
            return (prefix, key, objectToStore, _, context) => context.localStorage.Add(prefix, key, objectToStore);
        }

        public static Action<String, String, Object, TimeSpan?, DataCacheManager.Context> ExpireLocal(TimeSpan timeUntilExpire)
        {
            return (prefix, key, objectToStore, expiration, context) =>
            {
                // Adds one sliding-time expiration at Normal priority. For a policy of 30 minutes,
                // a Put with 5 minutes yields a 5-minute window, while a Get passes null and so
                // yields 30 minutes.
                context.cacheService.Add(prefix, key, new ICacheItemExpiration[] {new CSlidingTime(getTimeSpan(timeUntilExpire, expiration))}, CacheItemPriority.Normal, 0, null);
            };
        }

        private static TimeSpan getTimeSpan(TimeSpan policyTimeSpan, TimeSpan? customExpiration)
        {
            return customExpiration == null ? policyTimeSpan : customExpiration.Value;
        }

        public static Boolean NotAlreadySubscribedToPrefixUpdates(String prefix, DataCacheManager.Context context)
        {
            // The presence of the prefix is what counts, whatever value is stored;
            // MarkPrefixAsSubscribed stores true.
            return !context.subscribersByPrefix.ContainsKey(prefix);
        }

        #region private methods
        private static void MarkPrefixAsSubscribed(String prefix, DataCacheManager.Context context)
        {
            context.subscribersByPrefix[prefix] = true;
        }

        private static String GetCompositeKey(String prefix, String key)
        {
            // Invariant culture keeps the format stable; prefix "PGCHDATA" and key "42" give
            // "PGCHDATA.42".
            return String.Format(CultureInfo.InvariantCulture, COMPOSITE_KEY_TEMPLATE, prefix, key);
        }
        #endregion
    }
}
