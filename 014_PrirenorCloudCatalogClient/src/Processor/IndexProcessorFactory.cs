/*
 * Chooses the index processor from configuration: the cache-walking IndexProcessor by default, or
 * IndexProcessorNoCache, which reads ancestors from the batch and the local store, when
 * UseIndexProcessorWithoutCache is set.
 */
using Prirenor.Cloud.Catalog.Client.Cache;
using Prirenor.Cloud.Catalog.Client.Persistence;
using Prirenor.Cloud.Catalog.Common;
using Prirenor.Cloud.Catalog.Common.ObjectDefinition;
using Prirenor.Cloud.Catalog.Common.Processor;

namespace Prirenor.Cloud.Catalog.Client.Processor
{
    public class IndexProcessorFactory
    {
        public static IIndexProcessor GetInstance(CatalogClientConfiguration configuration, ObjectDefinitionManager objectDefinitionManager, ICatalogClientCache catalogClientCache, ICatalogLocalStoreManager storeManager)
        {
            if (!configuration.UseIndexProcessorWithoutCache)
            {
                return new IndexProcessor(objectDefinitionManager, catalogClientCache);
            }
                
            // Only this branch uses storeManager, and the client cache is not passed to it.
            return new IndexProcessorNoCache(objectDefinitionManager, storeManager);
        }
    }
}
