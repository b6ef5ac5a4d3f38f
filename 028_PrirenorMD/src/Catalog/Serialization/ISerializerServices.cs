/*
 * Registry mapping each Objects type to the ISerializer that handles it.
 */
using Prirenor.Catalog;

namespace Prirenor.MD.Catalog.Serialization
{
    public interface ISerializerServices
    {
        ISerializer GetSerializer(Objects type);

        void Register(Objects type, ISerializer serializer);
    }
}
