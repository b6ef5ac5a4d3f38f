using System;

namespace PrireNor.Render.JQuery.View
{
    /// <summary>
    /// Null test of the values the view reads (credential properties).
    /// </summary>
    internal static class ObjectExtensions
    {
        /// <summary>Null and DBNull are null.</summary>
        public static bool IsNull(this object value)
        {
            return value == null || value == DBNull.Value;
        }
    }
}
