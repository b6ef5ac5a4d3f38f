/*
 * Turns one catalog attribute into its relational row. The entry method resolves the data type
 * through the context's resolver and finds the parent entity in the context's entity list. It then
 * fills each column through small helpers. Columns read from Column become zero or null when
 * Column is absent. External-source columns are filled only when the parent entity is virtual or
 * replicated. Ids for the attribute, its entity and any related entity all come from the context's
 * RelationGuidId lookup.
 */
using Prirenor.Metadata.Adapter.AdapterPostDeployment.Entities.Common;
using Prirenor.Metadata.Adapter.AdapterPostDeployment.Entities.Relational;
using Prirenor.Metadata.Entities;
using Prirenor.Metadata.Entities.Enum;
using System.Linq;

namespace Prirenor.Metadata.Adapter.AdapterPostDeployment.Entities.Mapper
{
    internal static class AttribMapper
    {
        /// <summary>
        /// The data type is resolved once up front because three columns, AttribType,
        /// AttribAttributeType and DataType, all come from that one resolver result.
        /// </summary>
        internal static AttribRelationalAdapter BuildRelationalObjectFromCatalogObject(Attrib attributeCatalog, AttribMapperContext attribMapperContext)
        {
            var attributeDataType = FindAttributeDataType(attributeCatalog, attribMapperContext);

            var attributeGuid = attributeCatalog.Id.Value;
            // The parent's SourceType decides the three external-source columns, so the context's
            // Entities must contain the entity whose Id equals this attribute's ParentId.
            var parentEntity = attribMapperContext.Entities.FirstOrDefault(ent => ent.Id == attributeCatalog.ParentId);

            return new AttribRelationalAdapter
            {
                IdAttrib = attribMapperContext.RelationGuidId.GetId(attributeGuid, Interfaces.TableType.Attrib),
                AttribName = attributeCatalog.CatalogName,
                AttribDisplayName = attributeCatalog.DisplayName,
                AttribSrc = attributeCatalog.Source,
                GuidAttrib = attributeGuid,
                AttribExclExtSrc = CalculateAttribExclExtSrc(parentEntity, attributeCatalog),
                DplyAttrib = 0,
                AttribSize = GetAttribSize(attributeCatalog),
                AttribDescription = attributeCatalog.Description,
                AttribHelpText = attributeCatalog.HelpText,
                AttribDisplayOrder = attributeCatalog.Order,
                DefaultValue = GetAttribDefaultValue(attributeCatalog),
                NumericPrecision = GetAttribNumericPrecision(attributeCatalog),
                NumericScale = GetAttribNumericScale(attributeCatalog),
                AttribAutoExtSrc = GetAttribAutoExtSrc(parentEntity, attributeCatalog),
                IdCalcRule = null,
                IdConstraintRule = null,
                AttribExtSrc = GetAttribExtSrc(parentEntity, attributeCatalog),
                IdContentType = attributeCatalog.IdContentType,
                IdEnt = GetIdEnt(attributeCatalog, attribMapperContext),
                IdEntRelated = GetIdEntRelated(attributeCatalog, attribMapperContext),
                AttribType = attributeDataType.AttribType,
                AttribAttributeType = attributeDataType.AttribAttributeType,
                DataType = attributeDataType.DataType,
                HasDefaultValue = GetHasDefaultValue(attributeCatalog),
                Automapped = attributeCatalog.Automapped,
                IsSystem = attributeCatalog.IsSystem
            };
        }

        /// <summary>
        /// The external Source is returned only for a virtual or replicated parent that has an
        /// External block; in every other case the result is null.
        /// </summary>
        private static string GetAttribExtSrc(Prirenor.Metadata.Entities.Entity parentEntity, Attrib attributeCatalog)
        {
            if (!IsVirtualOrReplicatedEntity(parentEntity))
                return null;

            if (attributeCatalog.External == null)
                return null;

            return attributeCatalog.External.Source;
        }

        /// <summary>
        /// The result is 1 only when the parent is virtual or replicated and External.AutoFill is
        /// set. An internal parent, a missing External block or AutoFill false all give 0.
        /// </summary>
        private static int GetAttribAutoExtSrc(Prirenor.Metadata.Entities.Entity parentEntity, Attrib attributeCatalog)
        {
            if (!IsVirtualOrReplicatedEntity(parentEntity))
                return 0;

            if (attributeCatalog.External == null || !attributeCatalog.External.AutoFill)
                return 0;

            return 1;
        }

        /// <summary>
        /// Without a Column block the size is 0, while the default value, precision and scale
        /// helpers below return null in the same case.
        /// </summary>
        private static int GetAttribSize(Attrib attributeCatalog)
        {
            if (attributeCatalog.Column == null)
                return 0;

            return attributeCatalog.Column.Size;
        }

        private static string GetAttribDefaultValue(Attrib attributeCatalog)
        {
            if (attributeCatalog.Column == null)
                return null;

            return attributeCatalog.Column.DefaultValue;
        }

        private static int? GetAttribNumericPrecision(Attrib attributeCatalog)
        {
            if (attributeCatalog.Column == null)
                return null;

            return attributeCatalog.Column.NumericPrecision;
        }

        private static int? GetAttribNumericScale(Attrib attributeCatalog)
        {
            if (attributeCatalog.Column == null)
                return null;

            return attributeCatalog.Column.NumericScale;
        }

        private static AttributeDataType FindAttributeDataType(Prirenor.Metadata.Entities.Attrib attributeCatalog, AttribMapperContext attribMapperContext)
        {
            return attribMapperContext.AttributeDataTypeResolver.
                ResolveAttributeDataTypeFrom(attributeCatalog.AttribType, attributeCatalog.Encrypted, attribMapperContext.DataBaseType);
        }

        /// <summary>
        /// The result is null, not false, when there is no Column. Otherwise it is true exactly
        /// when Column.DefaultValue is not null.
        /// </summary>
        private static bool? GetHasDefaultValue(Attrib attributeCatalog)
        {
            if (attributeCatalog.Column == null)
                return null;

            return (attributeCatalog.Column.DefaultValue != null);
        }

        /// <summary>
        /// An internal parent always gives 1. A virtual or replicated parent gives 1 only when
        /// External.Exclude is set; for example, a virtual parent with no External block gives 0.
        /// </summary>
        private static int CalculateAttribExclExtSrc(Prirenor.Metadata.Entities.Entity parenEntity, Attrib attribCatalog)
        {
            if (!IsVirtualOrReplicatedEntity(parenEntity)) return 1;
            if (attribCatalog.External != null && attribCatalog.External.Exclude) return 1;
            return 0;
        }

        private static bool IsVirtualOrReplicatedEntity(Prirenor.Metadata.Entities.Entity parenEntity)
        {
            return (parenEntity.SourceType == EntitySourceType.Virtual || parenEntity.SourceType == EntitySourceType.Replicated);
        }

        /// <summary>
        /// The column is null when the attribute names no related entity; otherwise the related
        /// entity's GUID is resolved under the Entity table type.
        /// </summary>
        private static int? GetIdEntRelated(Prirenor.Metadata.Entities.Attrib attributeCatalog, AttribMapperContext attribMapperContext)
        {
            if (!attributeCatalog.RelatedEntity.HasValue)
                return null;

            return attribMapperContext.RelationGuidId.GetId(attributeCatalog.RelatedEntity.Value, Interfaces.TableType.Entity);
        }

        /// <summary>
        /// ParentId must have a value, since Nullable.Value throws InvalidOperationException when
        /// it is empty.
        /// </summary>
        private static int GetIdEnt(Prirenor.Metadata.Entities.Attrib attributeCatalog, AttribMapperContext attribMapperContext)
        {
            return attribMapperContext.RelationGuidId.GetId(attributeCatalog.ParentId.Value, Interfaces.TableType.Entity);
        }
    }
}
