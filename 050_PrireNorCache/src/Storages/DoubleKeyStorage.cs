/*
 * Keeps cached objects in a two-level dictionary addressed by a (prefix, key) string pair. Every
 * single-key ICacheStorage overload throws, so callers must use the prefix-and-key versions. Init
 * reads the validated and encrypted flags from an XML node. StartItemMonitoring creates a
 * MemoryMonitor whose event handler sets the flag that StorageLimitReached returns. Flush and
 * GetAllValues lock on the dictionary instance; the other members do not take that lock.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Configuration;
using Prirenor.Settings;
using System.Globalization;

namespace PrireNor.Cache.Storages {
    /// <summary>
    /// Storage based on a double key Dictionary
    /// </summary>
    public class DoubleKeyStorage : ICacheStorage {
        /// <summary>
        /// Set only by Init, from the configuration attributes; both stay false when Init gets a
        /// null section.
        /// </summary>
        private bool isValidated = false;
        private bool isEncrypted = false;
        /// <summary>
        /// False until the memory monitor raises its event; StartItemMonitoring resets it to false.
        /// </summary>
        private bool storageLimitReached = false;
        /// <summary>
        /// Null until StartItemMonitoring has run.
        /// </summary>
        private MemoryMonitor memoryUsage = null;
        /// <summary>
        /// Entries are addressed by prefix first, then by key.
        /// </summary>
        private DoubleDictionary<string, string, object> cacheStorage = new DoubleDictionary<string, string, object>();

        #region Constructors
        public DoubleKeyStorage() { }
        #endregion

        private int Size {
            get { return cacheStorage.Count; }
        }

        /// <summary>
        /// Initializes the cache storage
        /// </summary>
        /// <param name="configSection">xml node with the information to configure the cache storage</param>
        void ICacheStorage.Init(XmlNode configSection) {
            // A null section is accepted and leaves both flags false; a non-null section must
            // carry both attributes.
            if (configSection != null) {
                string validated;
                // The attribute name is looked up in the resources. A missing attribute, or an
                // empty or non-boolean value, stops Init with a ConfigurationErrorsException.
                if (configSection.Attributes[CCacheResources.ResourceManager["RES_ConfigValidated"]] != null) {
                    validated = configSection.Attributes[CCacheResources.ResourceManager["RES_ConfigValidated"]].Value;
                } else {
                    throw new ConfigurationErrorsException(CCacheResources.ResourceManager["RES_ExceptionEmptyNodeValidated"]);
                }

                //If validated is null then nothing is validated at this time
                if (validated == null) {
                    throw new ConfigurationErrorsException(CCacheResources.ResourceManager["RES_ExceptionNullValidated"]);
                }

                if (validated.Length == 0) {
                    throw new ConfigurationErrorsException(CCacheResources.ResourceManager["RES_ExceptionEmptyValidated"]);
                }

                // Case is ignored, so "TRUE" passes and "yes" throws, and the bool.Parse call
                // below cannot fail.
                if (validated.ToLower() != "true" && validated.ToLower() != "false") {
                    throw new ConfigurationErrorsException(CCacheResources.ResourceManager["RES_ExceptionInvalidValidated"]);
                }

                isValidated = bool.Parse(validated.ToLower(CultureInfo.CurrentCulture));

                string encrypted;
                if (configSection.Attributes[CCacheResources.ResourceManager["RES_ConfigEncrypted"]] != null) {
                    encrypted = configSection.Attributes[CCacheResources.ResourceManager["RES_ConfigEncrypted"]].Value;
                } else {
                    throw new ConfigurationErrorsException(CCacheResources.ResourceManager["RES_ExceptionEmptyNodeEncrypted"]);
                }

                if (encrypted == null) {
                    throw new ConfigurationErrorsException(CCacheResources.ResourceManager["RES_ExceptionNullEncrypted"]);
                }

                if (encrypted.Length == 0) {
                    throw new ConfigurationErrorsException(CCacheResources.ResourceManager["RES_ExceptionEmptyEncrypted"]);
                }

                // The encrypted attribute gets the same checks as validated, in the same order.
                if (encrypted.ToLower() != "true" && encrypted.ToLower() != "false") {
                    throw new ConfigurationErrorsException(CCacheResources.ResourceManager["RES_ExceptionInvalidEncrypted"]);
                }

                isEncrypted = bool.Parse(encrypted.ToLower(CultureInfo.CurrentCulture));
            } else {
                //DefaultValues if exist
                isValidated = isEncrypted = false;
            }
        }

        /// <summary>
        /// The memory limit comes from GetAvailableMemoryPercentageLimit, so a bad setting makes
        /// this call throw before the flag is reset.
        /// </summary>
        void ICacheStorage.StartItemMonitoring() {
            memoryUsage = new MemoryMonitor(GetAvailableMemoryPercentageLimit());
            storageLimitReached = false;
            memoryUsage.MemoryLimitReached += new MemoryEventHandler(MemoryLimitReachedHandler);
        }

        /// <summary>
        /// Every prefixless overload throws an ApplicationException and stores nothing.
        /// </summary>
        void ICacheStorage.Add(string key, object keyData) {
            throw new ApplicationException("Unsupported method, use Add(string, string, object) instead");
        }

        void ICacheStorage.Add(string prefix, string key, object keyData) {
            // All three values are checked in one test, and the ArgumentNullException names "key"
            // whichever of them failed. An empty string is rejected as well as null.
            if (String.IsNullOrEmpty(prefix) || String.IsNullOrEmpty(key) || keyData == null) {                
                throw new ArgumentNullException("key", CCacheResources.ResourceManager["RES_ExceptionNullKey"]);
            }
            // The value is written under the pair (prefix, key).
            cacheStorage[prefix, key] = keyData;
        }

        void ICacheStorage.Flush() {
            lock (cacheStorage)
            {
                cacheStorage.Clear();
            }
        }

        /// <summary>
        /// Gets the data from the specified key. If the key does not exists return null
        /// </summary>
        /// <param name="key">The key</param>
        /// <returns>data</returns>
        object ICacheStorage.GetData(string key) {
            throw new ApplicationException("Unsupported method, use GetData(string, string) instead");
        }

        /// <summary>
        /// The lookup runs first, and the argument checks run only if it throws. They turn a null
        /// or empty prefix or key into a specific exception; when both arguments are valid, the
        /// caught exception is thrown again.
        /// </summary>
        object ICacheStorage.GetData(string prefix, string key) {
            try {
                return cacheStorage[prefix, key];
            } catch (Exception exception) {
                if (prefix == null) {
                    throw new ArgumentNullException("prefix", CCacheResources.ResourceManager["RES_ExceptionNullPrefix"]);
                }

                if (prefix.Length == 0) {
                    throw new ArgumentOutOfRangeException("prefix", CCacheResources.ResourceManager["RES_ExceptionEmptyPrefix"]);
                }

                if (key == null) {
                    throw new ArgumentNullException("key", CCacheResources.ResourceManager["RES_ExceptionNullKey"]);
                }

                if (key.Length == 0) {
                    throw new ArgumentOutOfRangeException("key", CCacheResources.ResourceManager["RES_ExceptionEmptyKey"]);
                }

                throw exception;
            }
        }

        /// <summary>
        /// Removes all Keys
        /// </summary>
        /// <param name="prefix"> * for all</param>
        /// <param name="key"></param>
        void ICacheStorage.Remove(string prefix, string key) {
            // "*" acts as a wildcard. ("*", "*") empties the whole storage through Flush. (p, "*")
            // passes only the prefix to the dictionary's Remove. A wildcard prefix with a concrete
            // key, such as ("*", "x"), falls through and is looked up as the literal prefix "*".
            if (prefix == "*" && key == "*") {
                ((ICacheStorage)this).Flush();
                return;
            }

            if (key == "*") {
                cacheStorage.Remove(prefix);
                return;
            }

            cacheStorage.Remove(prefix, key);
        }

        /// <summary>
        /// Removes the specified key and its value
        /// </summary>
        /// <param name="key">The key to be removed</param>
        void ICacheStorage.Remove(string key) {
            throw new ApplicationException("Unsupported method, use Remove(string, string) instead");
        }

        void ICacheStorage.Update(string key, object keyData) {
            throw new ApplicationException("Unsupported method, use Remove(string, string) instead");
        }

        /// <summary>
        /// Unlike Add, each argument is checked on its own and the exception names the argument at
        /// fault. The write that follows is the same as in Add.
        /// </summary>
        void ICacheStorage.Update(string prefix, string key, object keyData) {
            if (prefix == null) {
                throw new ArgumentNullException("prefix", CCacheResources.ResourceManager["RES_ExceptionNullPrefix"]);
            }

            if (prefix.Length == 0) {
                throw new ArgumentOutOfRangeException("prefix", CCacheResources.ResourceManager["RES_ExceptionEmptyPrefix"]);
            }

            if (key == null) {
                throw new ArgumentNullException("key", CCacheResources.ResourceManager["RES_ExceptionNullKey"]);
            }

            if (key.Length == 0) {
                throw new ArgumentOutOfRangeException("key", CCacheResources.ResourceManager["RES_ExceptionEmptyKey"]);
            }

            if (keyData == null) {
                throw new ArgumentNullException("keyData", CCacheResources.ResourceManager["RES_ExceptionNullValue"]);
            }

            cacheStorage[prefix, key] = keyData;
        }

        List<object> ICacheStorage.GetAllValues() {
            // The capacity is read before the lock is taken, so it only sizes the list and does
            // not limit it.
            List<object> values = new List<object>(cacheStorage.Count);

            lock (cacheStorage)
            {
                foreach (DoubleKeyValuePair<string, string, object> pair in cacheStorage)
                {
                    values.Add(pair.Value);
                }
            }

            return values;
        }

        bool ICacheStorage.StorageLimitReached {
            get {
                return storageLimitReached;
            }
        }

        /// <summary>
        /// Get the keys and values of the storage
        /// </summary>
        /// <returns>A dictionary with the keys and values</returns>
        public Dictionary<string, object> GetDictionaryValues() {
            Dictionary<string, object> values = new Dictionary<string, object>();

            foreach (DoubleKeyValuePair<string, string, object> pair in cacheStorage) {
                // Prefix and key are joined with no separator. The pairs ("ab", "c") and ("a",
                // "bc") both give "abc", so Dictionary.Add throws an ArgumentException on the
                // second one.
                values.Add(pair.Prefix + pair.Key, pair.Value);
            }

            return values;
        }

        /// <summary>
        /// Gets the available memory percentage limit.
        /// </summary>
        /// <returns></returns>
        private byte GetAvailableMemoryPercentageLimit() {
            // A missing or empty setting gives 20. byte.Parse throws on text that is not a whole
            // number from 0 to 255, such as "300".
            string availableMemoryPercentage = CSettingsFactory.Settings["CacheAvailableMemoryPercentageLimit"];
            if (availableMemoryPercentage != null && availableMemoryPercentage.Length > 0) {
                return byte.Parse(availableMemoryPercentage);
            }

            return 20;
        }

        /// <summary>
        /// Memories the limit reached handler.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="PrireNor.Cache.MonitoringMemoryEventArgs"/> instance containing the event data.</param>
        private void MemoryLimitReachedHandler(object sender, MonitoringMemoryEventArgs e) {
            // The event's value is copied as it is, so a later event reporting false clears the
            // flag again.
            storageLimitReached = e.MemoryLimitReached;
        }
    }
}
