/*
 * Routes each cache call to one of six delegates that a factory supplies through ActionBundle,
 * adding only argument shaping and a cast. Put without an expiration passes null, so the delegates
 * fall back to the policy's own time span. Get runs the get action before the get function, which
 * lets the composed behaviors renew an expiration before reading. The async methods wrap the async
 * delegates in Task.Factory.StartNew. Equality and hashing depend on the six delegates alone.
 */
using System;
using System.Threading.Tasks;

namespace PrireNor.Cache.DataCachePolicies
{
    /// <summary>
    /// Generic Cache Policy.
    /// Use factory to create.
    /// </summary>
    public class DataCachePolicy : IDataCachePolicy
    {
        /// <summary>
        /// Struct for supplying cache actions/functions
        /// </summary>
        public struct ActionBundle
        {
            /// <summary>
            /// In the shown behaviors, a null expiration argument means the policy's own time span
            /// is used, and Put without an expiration relies on this.
            /// </summary>
            public Action<String, String, Object, TimeSpan?, DataCacheManager.Context> putAction;
            public Func<String, String, Object, TimeSpan?, DataCacheManager.Context, Task> putAsyncAction;
            public Func<String, String, DataCacheManager.Context, Object> getFunction;
            public Action<String, String, Object, TimeSpan?, DataCacheManager.Context> getAction;
            public Action<String, String, DataCacheManager.Context> removeAction;
            public Func<String, String, DataCacheManager.Context, Task> removeAsyncAction;
        }

        /// <summary>
        /// A field left unset in the bundle stays null, and the method that invokes it, as well as
        /// GetHashCode, then throws NullReferenceException.
        /// </summary>
        public readonly Action<String, String, Object, TimeSpan?, DataCacheManager.Context> _putAction;
        public readonly Func<String, String, Object, TimeSpan?, DataCacheManager.Context, Task> _putAsyncAction;
        public readonly Func<String, String, DataCacheManager.Context, Object> _getFunction;
        public readonly Action<String, String, Object, TimeSpan?, DataCacheManager.Context> _getAction;
        public readonly Action<String, String, DataCacheManager.Context> _removeAction;
        public readonly Func<String, String, DataCacheManager.Context, Task> _removeAsyncAction;

        public DataCachePolicy(ActionBundle actions)
        {
            _putAction = actions.putAction;
            _putAsyncAction = actions.putAsyncAction;
            _getFunction = actions.getFunction;
            _getAction = actions.getAction;
            _removeAction = actions.removeAction;
            _removeAsyncAction = actions.removeAsyncAction;
        }

        public void Put<T>(String prefix, String key, T objectToPut, DataCacheManager.Context context)
        {
            _putAction(prefix, key, objectToPut, null, context);
        }

        public void Put<T>(String prefix, String key, T objectToPut, TimeSpan expiration, DataCacheManager.Context context)
        {
            _putAction(prefix, key, objectToPut, expiration, context);
        }

        public Task PutAsync<T>(String prefix, String key, T objectToPut, DataCacheManager.Context context)
        {
            return Task.Factory.StartNew(() => { _putAsyncAction(prefix, key, objectToPut, null, context); });
        }

        public Task PutAsync<T>(String prefix, String key, T objectToPut, TimeSpan expiration, DataCacheManager.Context context)
        {
            return Task.Factory.StartNew(() => { _putAsyncAction(prefix, key, objectToPut, expiration, context); });
        }

        public T Get<T>(String prefix, String key, DataCacheManager.Context context)
        {
            // This runs before the read, so a policy from the shown factories renews the item's
            // sliding expiration with the policy's own span, even if the item was put with a
            // custom one.
            _getAction(prefix, key, null, null, context);
            // A null result becomes null for a reference type T. For a value type T, unboxing null
            // throws NullReferenceException, and a stored value of another type throws
            // InvalidCastException.
            return (T) _getFunction(prefix, key, context);
        }

        public void Remove(String prefix, String key, DataCacheManager.Context context)
        {
            _removeAction(prefix, key, context);
        }

        public Task RemoveAsync(String prefix, String key, DataCacheManager.Context context)
        {
            return Task.Factory.StartNew(() => { _removeAsyncAction(prefix, key, context); });
        }

        public override Int32 GetHashCode()
        {
            // Joins the six delegate hash codes into one string, such as "1,2,3,4,5,6", and hashes
            // that string. Delegates that compare equal have equal hash codes, so policies that
            // are equal under Equals hash alike.
            return (_putAction.GetHashCode() + "," +
                    _putAsyncAction.GetHashCode() + "," +
                    _getFunction.GetHashCode() + "," +
                    _getAction.GetHashCode() + "," +
                    _removeAction.GetHashCode() + "," +
                    _removeAsyncAction.GetHashCode()).GetHashCode();
        }

        public override Boolean Equals(Object obj)
        {
            // The type and each of the six delegates are compared; a null argument is not equal.
            if (obj == null)
            {
                return false;
            }

            // The exact type is required, so a subclass instance is not compared by its delegates.
            if (obj.GetType() == typeof(DataCachePolicy))
            {
                var objAsPolicy = (DataCachePolicy)obj;
                return Object.Equals(_putAction, objAsPolicy._putAction) &&
                       Object.Equals(_putAsyncAction, objAsPolicy._putAsyncAction) &&
                       Object.Equals(_getFunction, objAsPolicy._getFunction) &&
                       Object.Equals(_getAction, objAsPolicy._getAction) &&
                       Object.Equals(_removeAction, objAsPolicy._removeAction) &&
                       Object.Equals(_removeAsyncAction, objAsPolicy._removeAsyncAction);
            }

            // Falls back to reference equality.
            return base.Equals(obj);
        }
    }
}
