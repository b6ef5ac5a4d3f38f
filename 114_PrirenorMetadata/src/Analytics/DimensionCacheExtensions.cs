using System.Collections.Generic;
using System.Linq;
using Prirenor.Metadata.Cache;
using Prirenor.Metadata.Interfaces;

namespace Prirenor.Metadata.Analytics
{
    /// <summary>
    /// Reads the fixed (business) and the system dimensions through the cache, loading them from the
    /// metadata manager on a miss.
    /// </summary>
    public static class DimensionCacheExtensions
    {
        private const string DIMENSION_PREFIX = "Dimension";

        /// <summary>The dimensions not marked as system ones.</summary>
        public static List<Dimension> GetFixedDimensions(this IMetadataManager metadataManager, ICacheManager cacheManager)
        {
            return cacheManager.Get(DIMENSION_PREFIX, "Fixed", () => metadataManager.GetAll<Dimension>(LoadType.FullLoad).Where(dimension => dimension.IsSystem != true).ToList());
        }

        /// <summary>The dimensions marked as system ones, enabled or not.</summary>
        public static List<Dimension> GetSystemDimensions(this IMetadataManager metadataManager, ICacheManager cacheManager)
        {
            return cacheManager.Get(DIMENSION_PREFIX, "System", () => metadataManager.GetAll<Dimension>(LoadType.FullLoad).Where(dimension => dimension.IsSystem == true).ToList());
        }
    }
}
