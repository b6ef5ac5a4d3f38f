/*
 * Holds test parameters as a string-to-object dictionary and offers typed reads.
 */
using System.Collections.Generic;

namespace PrireNor.Defs.HealthCheck.Elements
{
    public class HealthCheckParams : Dictionary<string, object>
    {
        public HealthCheckParams()
        {
        }

        /// <summary>
        /// Throws when the key is missing or when the stored value does not cast to T.
        /// </summary>
        public T Get<T>(string key)
        {
            return (T)this[key];
        }

        /// <summary>
        /// Falls back to _default when the key is missing or the cast fails. A stored null with a
        /// reference type T returns null, not the default.
        /// </summary>
        public T Get<T>(string key, T _default)
        {
            var value = _default;

            if (ContainsKey(key))
            {
                try
                {
                    value = (T)this[key];
                }
                catch
                {
                    return _default;
                }
            }

            return value;
        }

        public bool ValidateNonNullParam(string key)
        {
            if (!ContainsKey(key))
            {
                return false;
            }

            return this[key] != null;
        }
    }
}
