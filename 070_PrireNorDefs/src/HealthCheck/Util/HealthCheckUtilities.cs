/*
 * Two small helpers: a string-to-enum parser that falls back to a default, and a timer that
 * measures how long an action takes.
 */
using System;
using System.Diagnostics;

namespace PrireNor.Defs.HealthCheck.Util
{
    public static class HealthCheckUtilities
    {
        /// <summary>
        /// Parsing ignores case. Null, empty or unrecognised text returns defaultValue, while
        /// numeric text such as "5" parses even if no member has that value.
        /// </summary>
        public static TEnum ParseEnum<TEnum>(this string value, TEnum defaultValue) where TEnum : struct
        {
            if (string.IsNullOrEmpty(value))
            {
                return defaultValue;
            }

            TEnum result;
            if (!Enum.TryParse(value, true, out result))
            {
                return defaultValue;
            }

            return result;
        }

        /// <summary>
        /// Returns whole elapsed milliseconds; if the action throws, the exception propagates and
        /// no time is returned.
        /// </summary>
        public static long ExecutionTimeBlockCode(Action action)
        {
            var sw = Stopwatch.StartNew();
            action.Invoke();
            sw.Stop();
            return sw.ElapsedMilliseconds;
        }
    }
}
