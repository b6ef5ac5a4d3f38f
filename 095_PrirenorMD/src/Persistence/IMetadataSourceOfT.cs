using Prirenor.Catalog.BackwardCompatibility.Interfaces;

namespace Prirenor.MD.Persistence
{
    /// <summary>
    /// A metadata source bound to one metadata type; sources are registered by their type (001's
    /// metadata source mappings).
    /// </summary>
    public interface IMetadataSource<T> : IMetadataSource
        where T : IMetadataObject
    {
    }
}
