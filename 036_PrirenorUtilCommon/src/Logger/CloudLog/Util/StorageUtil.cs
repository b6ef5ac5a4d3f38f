/*
 * Builds zero-padded tick strings for keys, so that their string order follows time order.
 */
using System;

namespace Prirenor.UtilCommon.Logger.CloudLog.Util
{
    public static class StorageUtil
    {
        /// <summary>
        /// Ticks from today's UTC midnight to the last date DateTime supports, padded to 19 digits;
        /// a later day gives a smaller number, so these strings sort newest first.
        /// </summary>
        public static string TicksBackDate()
        {
            string format = "{0:D19}";
            return string.Format(format, DateTime.MaxValue.Date.Ticks - DateTime.UtcNow.Date.Ticks);
        }

        public static string TicksDate()
        {
            // Ticks of today's UTC midnight, padded to 18 digits, so these strings sort oldest
            // first.
            string timeFormat = "{0:D18}";
            return string.Format(timeFormat, DateTime.UtcNow.Date.Ticks);
        }

        public static string UniqueTicksBackDateTime()
        {
            return TicksBackDateTime() ?? "";
        }

        /// <summary>
        /// Same as TicksBackDate, but counts from the current UTC instant instead of midnight.
        /// </summary>
        public static string TicksBackDateTime()
        {
            string timeFormat = "{0:D19}";
            return string.Format(timeFormat, DateTime.MaxValue.Ticks - DateTime.UtcNow.Ticks);
        }

        private static string GetSuffix()
        {
            return string.Format("{0}", Guid.NewGuid()).Substring(0, 8);
        }
    }
}
