using Prirenor.Injection.MapFactory;

namespace Prirenor.MD.Persistence
{
    /// <summary>
    /// Gives the metadata store bound to each store type.
    /// </summary>
    public interface IMetadataStoreFactory : MapObjectProvider<MetadataStoreType, IMetadataStore>
    {
    }
}
