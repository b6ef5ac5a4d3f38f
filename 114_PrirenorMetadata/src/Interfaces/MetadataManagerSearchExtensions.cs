using System.Collections.Generic;
using Prirenor.Metadata.Cache;
using Prirenor.Metadata.Entities.Searches;

namespace Prirenor.Metadata.Interfaces
{
    /// <summary>
    /// The saved (personal) searches through the cache, loaded from the metadata manager on a miss,
    /// as 072's QueryHandlerFacade reads them (the way DimensionCacheExtensions reads dimensions).
    /// </summary>
    public static class MetadataManagerSearchExtensions
    {
        private const string SEARCH_PREFIX = "MySearch";

        public static List<MySearch> GetSearches(this IMetadataManager metadataManager, ICacheManager cacheManager)
        {
            return cacheManager.Get(SEARCH_PREFIX, "All", () => metadataManager.GetAll<MySearch>(LoadType.FullLoad));
        }
    }
}
