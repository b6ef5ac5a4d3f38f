using System;

namespace PrireNor.Rules
{
    internal static class GuidExtensions
    {
        /// <summary>
        /// True when the guid is missing or empty.
        /// </summary>
        internal static bool IsNullOrEmpty(this Guid? value)
        {
            return !value.HasValue || value.Value == Guid.Empty;
        }
    }
}
