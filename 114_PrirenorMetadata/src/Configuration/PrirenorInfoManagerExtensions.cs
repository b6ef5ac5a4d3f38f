using System;
using System.Globalization;

namespace Prirenor.Metadata.Configuration
{
    /// <summary>
    /// Typed reads of the product information values (047's AsynchCloseProcessProcessor reads an int).
    /// </summary>
    public static class PrirenorInfoManagerExtensions
    {
        /// <summary>
        /// The value converted to T; default(T) when it is missing or empty.
        /// </summary>
        public static T GetValue<T>(this IPrirenorInfoManager prirenorInfoManager, PrirenorInfoKeys key)
        {
            var value = prirenorInfoManager.GetValue(key);
            return string.IsNullOrEmpty(value) ? default(T) : (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
        }
    }
}
