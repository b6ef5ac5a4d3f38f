using System;
using System.Runtime.Serialization;

namespace PrireNor.Cache.Expirations {
    /// <summary>
    /// Class that performs the tasks of the time that has passed since the last used
    /// </summary>
    [Serializable]
    public class CSlidingTime : ICacheItemExpiration, ISerializable {
        /// <summary>
        /// Instance variables
        /// </summary>
        private DateTime timeLastUsed;
        /// <summary>
        /// The time to be expired
        /// </summary>
        private TimeSpan itemSlidingExpiration;
        private long expirationTicks = 0;
        private string keyValue = null;

        /// <summary>
        /// Constructor of a CSlindingTime object with a specific time to 
        /// be expired
        /// </summary>
        /// <param name="slidingExpiration">The time to be expired. 
        /// Must be at least 1 second</param>
        public CSlidingTime(TimeSpan slidingExpiration) {
            // TotalSeconds keeps fractions, so 0.5 seconds, zero and negative spans are all
            // rejected, while exactly 1 second is allowed.
            if (slidingExpiration.TotalSeconds < 1) {
                throw new ArgumentOutOfRangeException("slidingExpiration",
                    CCacheResources.ResourceManager["RES_ExceptionRangeSlidingExpiration"]);
            }

            itemSlidingExpiration = slidingExpiration;
            timeLastUsed = DateTime.Now;
            Change += new ItemDependencyChangeEventHandler(DependencyChange);
        }

        public event ItemDependencyChangeEventHandler Change;

        object ICacheItemExpiration.ExpirationKey {
            get { return itemSlidingExpiration; }
        }

        void ICacheItemExpiration.Key(string keyVal) 
        {
            if (keyVal == null)
            {
                throw new ArgumentNullException("keyVal",
                    CCacheResources.ResourceManager["RES_ExceptionNullKey"]);
            }

            if (keyVal.Length == 0)
            {
                throw new ArgumentOutOfRangeException("keyVal",
                    CCacheResources.ResourceManager["RES_ExceptionEmptyKey"]);
            }

            keyValue = keyVal;
        }

        bool ICacheItemExpiration.HasExpired() {
            // Before the first Notify, timeLastUsed holds the creation time, so the first check
            // measures from when the item was created.
            return CheckSlidingExpiration(DateTime.Now, timeLastUsed,
                itemSlidingExpiration);
        }

        void ICacheItemExpiration.Notify() {
            // Update the time since the object was last accessed.
            timeLastUsed = DateTime.Now;
            // Clearing the cached deadline makes the next HasExpired recompute it from the new
            // last-use time. Without this, the item would still expire at the deadline set by its
            // first check.
            expirationTicks = 0;
        }

        private void DependencyChange(object source, CCacheEventArgs e) {
        }

        /// <summary>
        /// Checks if the actual datetime has exceeded the lastUsed datetime increased with the slidingExpiration
        /// </summary>
        /// <param name="nowDateTime">The actual datetime</param>
        /// <param name="lastUsed">the last datetime that the Cache item was used</param>
        /// <param name="slidingExpiration">The time to wait to expire</param>
        /// <returns></returns>
        private bool CheckSlidingExpiration(DateTime nowDateTime, DateTime lastUsed, TimeSpan slidingExpiration) {
            // Both times are compared in UTC, so a daylight-saving shift in local time does not
            // move the deadline.
            DateTime nowUniversalTime = nowDateTime.ToUniversalTime();
            // compute the time ticks to improve performance
            if (expirationTicks == 0) {
                DateTime lastUsedUniversalTime = lastUsed.ToUniversalTime();
                expirationTicks = lastUsedUniversalTime.Ticks + slidingExpiration.Ticks;
            }

            // The comparison is strictly greater, so at the exact deadline tick the item has not
            // yet expired.
            return (nowUniversalTime.Ticks > expirationTicks);
        }

        /// <summary>
        /// Constructor  for serialization
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        protected CSlidingTime(SerializationInfo info, StreamingContext context) {
            // Only the sliding span and the last-use time are restored. The cached deadline starts
            // at 0, so the first check recomputes it from the restored time.
            timeLastUsed = Convert.ToDateTime(info.GetValue("lastUsed", typeof(DateTime)),
                System.Globalization.DateTimeFormatInfo.CurrentInfo);
            itemSlidingExpiration = (TimeSpan)info.GetValue("slidingExpiration", typeof(TimeSpan));
        }

        /// <summary>
        /// Point for serialization process
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        public void GetObjectData(SerializationInfo info, StreamingContext context) {
            // These names must match the ones read by the serialization constructor.
            info.AddValue("slidingExpiration", itemSlidingExpiration);
            info.AddValue("lastUsed", timeLastUsed);
        }
    }
}
