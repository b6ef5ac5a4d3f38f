/*
 * Contract for turning the two integer attribute type codes into an AttribType.
 */
using Prirenor.Metadata.Entities.Enum;

namespace Prirenor.Metadata.Adapter.Migrator.Entities.Mappers
{
    internal interface IAttributeDataTypeResolver
    {
        AttribType ResolveAttribTypeFrom( int attribType, int attribAttributeType );
    }
}
