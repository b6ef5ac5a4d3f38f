/*
 * Maps a pair of integer attribute type codes to one AttribType value.
 */
using Prirenor.Metadata.Entities.Enum;

namespace Prirenor.Metadata.Adapter.MigratorForStudio.Entities.Mappers
{
    interface IAttributeDataTypeResolver
    {
        AttribType ResolveAttribTypeFrom(int attribType, int attribAttributeType);
    }
}
