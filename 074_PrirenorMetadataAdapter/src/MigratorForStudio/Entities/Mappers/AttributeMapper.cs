/*
 * Turns a relational attribute row into a catalog Attrib object. The attribute type comes from an
 * injected resolver fed with both the row's type code and its attribute-type code. The encryption
 * flag comes from a numeric range on the attribute-type code, and helpers build the column part
 * and the external-source part. The external part stays null when the row has no external source
 * settings.
 */
namespace Prirenor.Metadata.Adapter.MigratorForStudio.Entities.Mappers
{
    using System;
    using Prirenor.DA;
    using Prirenor.Metadata.Adapter.Interfaces;
    using Prirenor.Metadata.Adapter.AdapterPostDeployment.Entities.Relational;

    internal class AttributeMapper : IMapper
    {
        /// <summary>
        /// Supplied through the constructor; BuildCatalogObject relies on it being set.
        /// </summary>
        private readonly IAttributeDataTypeResolver _attributeDataTypeResolver;

        public AttributeMapper(IAttributeDataTypeResolver attributeDataTypeResolver)
        {
            _attributeDataTypeResolver = attributeDataTypeResolver;
        }

        public Prirenor.Interfaces.MetadataManager.MetadataObjectAdapter BuildCatalogObject(IRelationalObject relationalObject, CConfiguration configuration)
        {
            AttribRelational relationalRow = (AttribRelational)relationalObject;
            // Both codes go to the resolver, which decides how they combine; this class only
            // passes them on.
            Metadata.Entities.Enum.AttribType attribType = _attributeDataTypeResolver.ResolveAttribTypeFrom(relationalRow.AttribType, relationalRow.AttribAttributeType);


            Metadata.Entities.Attrib attrib = new Metadata.Entities.Attrib

            {
                DeployOnParent = relationalRow.DeployOnParentState,
                CatalogName = relationalRow.AttribName,
                Id = relationalRow.GuidAttrib,
                ParentId = relationalRow.GuidObjectParent,
                AttribType = attribType,
                Encrypted = IsEncrypted(relationalRow.AttribAttributeType),
                Source = relationalRow.AttribSRC,
                DisplayName = relationalRow.AttribDisplayName,
                Description = relationalRow.AttribDescription,
                HelpText = relationalRow.AttribHelpText,
                Order = relationalRow.AttribDisplayOrder,
                RelatedEntity = relationalRow.RelatedEntity,
                Column = BuildColumnData(relationalRow),
                MetadataState = relationalRow.DplyAttrib,
                Automapped = relationalRow.Automapped,
                External = GetExternal(relationalRow),
                IdContentType = relationalRow.IdContentType,
                Localizable = relationalRow.Localizable
            };
            return attrib;
        }

        private Metadata.Entities.AttribExternal GetExternal(AttribRelational relationalRow)
        {
            // An external block is built when any one setting is present: a source, the exclude
            // flag equal to 1 or the autofill flag equal to 1. For example, a null source with
            // exclude 1 and autofill 0 gives Source null, Exclude true and AutoFill false.
            if (relationalRow.AttribExtSrc != null || relationalRow.AttribExclExtSrc == 1 || relationalRow.AttribAutoExtSrc == 1)
            {
                return new Metadata.Entities.AttribExternal()
                {
                    Source = relationalRow.AttribExtSrc,
                    Exclude = relationalRow.AttribExclExtSrc == 1,
                    AutoFill = relationalRow.AttribAutoExtSrc == 1
                };
            }

            return null;
        }

        private Metadata.Entities.Column BuildColumnData(AttribRelational relationalRow)
        {
            // A Column is always returned, even when every size and numeric field is empty.
            return new Metadata.Entities.Column
            {
                Size = relationalRow.AttribSize,
                DefaultValue = relationalRow.DefaultValue,
                NumericPrecision = relationalRow.NumericPrecision,
                NumericScale = relationalRow.NumericScale,
            };
        }

        private bool IsEncrypted(int attribAttributeType)
        {
            // Both bounds are exclusive: codes 101 through 999 count as encrypted, while 100 and
            // 1000 do not.
            return attribAttributeType > 100 && attribAttributeType < 1000;   
        }
    }
}
