using Prirenor.Catalog;
using Prirenor.Injection.MapFactory;
using Prirenor.MD.Persistence;

namespace Prirenor.MD.Services.Persistence.Initialization
{
    /// <summary>
    /// Metadata sources of the in-memory store, by object kind (InternalMetadataSourceKeyTypeMapping).
    /// </summary>
    public interface IInternalMetadataSourceProvider : MapObjectProvider<Objects, IMetadataSource>
    {
    }

    /// <summary>
    /// Metadata sources of the relational store, by object kind (RelationalMetadataSourceKeyTypeMapping).
    /// </summary>
    public interface IRelationalMetadataSourceProvider : MapObjectProvider<Objects, IMetadataSource>
    {
    }
}
