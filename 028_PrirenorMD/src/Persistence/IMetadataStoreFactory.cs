using Prirenor.Injection.Factories;

namespace Prirenor.MD.Persistence
{
    /// <summary>
    /// Gives the metadata store bound to each store type.
    /// </summary>
    public interface IMetadataStoreFactory : IFactory<MetadataStoreType, IMetadataStore>
    {
    }
}
