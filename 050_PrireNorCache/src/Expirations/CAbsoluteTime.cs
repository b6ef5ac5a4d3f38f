using System;
using System.Runtime.Serialization;

namespace PrireNor.Cache.Expirations {
    /// <summary>
    /// Expiration at a fixed date and time, whatever the use of the item
    /// </summary>
    [Serializable]
    public class CAbsoluteTime : ICacheItemExpiration, ISerializable {
        /// <summary>
        /// The date and time when the item expires, in UTC
        /// </summary>
        private DateTime absoluteExpirationTime;
        private string keyValue = null;

        /// <summary>
        /// Constructor of a CAbsoluteTime object with the date and time the item expires
        /// </summary>
        /// <param name="absoluteTime">The date and time to expire</param>
        public CAbsoluteTime(DateTime absoluteTime) {
            absoluteExpirationTime = absoluteTime.ToUniversalTime();
        }

        public event ItemDependencyChangeEventHandler Change;

        object ICacheItemExpiration.ExpirationKey {
            get { return absoluteExpirationTime; }
        }

        void ICacheItemExpiration.Key(string keyVal) {
            if (keyVal == null) {
                throw new ArgumentNullException("keyVal",
                    CCacheResources.ResourceManager["RES_ExceptionNullKey"]);
            }

            if (keyVal.Length == 0) {
                throw new ArgumentOutOfRangeException("keyVal",
                    CCacheResources.ResourceManager["RES_ExceptionEmptyKey"]);
            }

            keyValue = keyVal;
        }

        bool ICacheItemExpiration.HasExpired() {
            return DateTime.Now.ToUniversalTime().Ticks > absoluteExpirationTime.Ticks;
        }

        void ICacheItemExpiration.Notify() {
            // The use of the item does not move an absolute expiration.
        }

        /// <summary>
        /// Constructor for serialization
        /// </summary>
        protected CAbsoluteTime(SerializationInfo info, StreamingContext context) {
            absoluteExpirationTime = (DateTime)info.GetValue("absoluteTime", typeof(DateTime));
        }

        /// <summary>
        /// Point for serialization process
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context) {
            info.AddValue("absoluteTime", absoluteExpirationTime);
        }
    }
}
