using System;

namespace PrireNor.EntityManager
{
    /// <summary>
    /// Empty- and null-value tests the virtual entity code uses on attribute and column values.
    /// </summary>
    internal static class ValueExtensions
    {
        /// <summary>Null, DBNull and the empty string are empty.</summary>
        public static bool IsEmpty(this object value)
        {
            return value == null || value == DBNull.Value || (value is string text && text.Length == 0);
        }

        /// <summary>Null and DBNull are null.</summary>
        public static bool IsNull(this object value)
        {
            return value == null || value == DBNull.Value;
        }
    }
}
