/*
 * Contract that maps a catalog attribute type to a data type for a given database provider.
 * Encryption is taken into account when resolving the full attribute data type.
 */
using Prirenor.Metadata.Entities.Enum;
using Prirenor.DA.Defs;

namespace Prirenor.Metadata.Adapter.AdapterPostDeployment.Entities.Common
{
    interface IAdapterAttributeDataTypeResolver
    {
        AttributeDataType ResolveAttributeDataTypeFrom(AttribType attribType, bool isEncripted, EProviderType providerType);

        string GetDataTypeFromEnumAttribType(EProviderType providerType, AttribType attribType);
    }
}
