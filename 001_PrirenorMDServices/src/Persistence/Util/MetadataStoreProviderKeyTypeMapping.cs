/*
 * Maps each MetadataStoreType to its store class for the IMetadataStoreFactory named in the
 * attribute. This is how MetadataStoreServices obtains the catalog, relational and internal stores
 * it routes object kinds to.
 */
using Prirenor.Injection.Attributes;
using Prirenor.Injection.MapFactory;
using Prirenor.Injection.MapKeys;
using Prirenor.MD.PersistenceServices.Catalog;
using Prirenor.MD.Persistence;

namespace Prirenor.MD.Services.Persistence.Util
{
    [DefaultMapProviderKeyTypeMappingDefinition(
        KeyType = typeof(MetadataStoreType),
        BaseType = typeof(IMetadataStore),
        MapProviderType = typeof(IMetadataStoreFactory))]
    internal class MetadataStoreProviderKeyTypeMapping : IKeyTypeMapping<MetadataStoreType, IMetadataStore>
    {
        #region IKeyTypeMapping

        public KeyTypeMap<MetadataStoreType, IMetadataStore> GetKeyTypeMapping()
        {
            var keyTypeMaping = new KeyTypeMap<MetadataStoreType, IMetadataStore>();

            // One entry for each store type that MetadataStoreServices requests in its
            // constructor.
            keyTypeMaping.Add<CatalogDataStore>(MetadataStoreType.Catalog, Bind.To<CatalogDataStore>());
            keyTypeMaping.Add<Relational.RelationalDataStore>(MetadataStoreType.Relational, Bind.To<Relational.RelationalDataStore>());
            keyTypeMaping.Add<Internal.InternalDataStore>(MetadataStoreType.Internal, Bind.To<Internal.InternalDataStore>());

            return keyTypeMaping;
        }
        #endregion
    }
}
