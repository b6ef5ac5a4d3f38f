/*
 * Describes an attribute's metadata: name, data type and attribute type, maximum length, column
 * source and external source, the related entity by id and by object, and the containing entity.
 * The external source is also offered split into column arrays, one unquoted and one quoted.
 */
using Prirenor.DA.Defs;

namespace PrireNor.EntityManager
{
    internal interface IMetadataAttribute
    {
        string Name
        {
            get;
        }

        EDataType Type
        {
            get;
        }

        PrireNor.Defs.EntityManager.MD.IAttributeTypeMD AttributeType
        {
            get;
        }

        int MaxLength
        {
            get;
        }

        bool AutoFillFromExternalSource
        {
            get;
        }

        string Source
        {
            get;
        }

        string ExternalSource
        {
            get;
        }

        string[] ExternalSourceAsUnquotedColumnArray
        {
            get;
        }

        string[] ExternalSourceAsQuotedColumnArray
        {
            get;
        }

        int IdRelatedEntity
        {
            get;
        }

        IMetadataEntity RelatedEntity
        {
            get;
        }

        IMetadataEntity ContainingEntity
        {
            get;
        }
    }
}
