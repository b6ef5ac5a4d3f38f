/*
 * Keeps an ISerializer for each Objects type, with a method to register one and a method to look
 * it up.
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
