/*
 * Generic services contract for any T that implements IMetadataObject, matching
 * IConnectorServices<T> in shape but a separate type.
 */
using Prirenor.MD.Catalog;
using Prirenor.Catalog.BackwardCompatibility.Interfaces;
using Prirenor.Injection.Attributes;
using Prirenor.MD.Services;
using Prirenor.MD.Services.Policies;
using Prirenor.MD.Persistence;

namespace Prirenor.MD.Services.Systems.Interfaces
{
    public interface IInterfaceServices<T> : ICrudServices<T> where T : IMetadataObject
    {

    }
}
