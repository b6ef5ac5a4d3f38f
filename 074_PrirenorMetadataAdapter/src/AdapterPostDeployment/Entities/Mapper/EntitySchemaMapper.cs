/*
 * Maps a catalog entity schema into its relational row. It resolves the schema id and the parent
 * entity id through RelationGuidId and cuts the catalog name down to the part before its suffix.
 */
using Prirenor.Metadata.Adapter.AdapterPostDeployment.Entities.Relational;
using Prirenor.Metadata.Entities;
using System.Text.RegularExpressions;

namespace Prirenor.Metadata.Adapter.AdapterPostDeployment.Entities.Mapper
{
    internal static class EntitySchemaMapper
    {
        internal static EntitySchemaRelationalAdapter BuildRelationalObjectFromCatalogObject(EntitySchema entitySchemaCatalog,
            Interfaces.IRelationGuidId relationGuidId)
        {
            return new EntitySchemaRelationalAdapter
            {
                IdEntitySchema = relationGuidId.GetId(entitySchemaCatalog.Id.Value, Interfaces.TableType.EntitySchema),
                IdEnt = relationGuidId.GetId(entitySchemaCatalog.ParentId.Value, Interfaces.TableType.Entity),
                EntSchName = GetEntSchName(entitySchemaCatalog.CatalogName),
                EntSchDescription = entitySchemaCatalog.Description,
                EntSchXml = entitySchemaCatalog.Xml,
                EntSchDefault = GetEntSchDefault(entitySchemaCatalog),
                GuidEntitySchema = entitySchemaCatalog.Id.Value,
                DplyEntitySchema = 0,
                IsSystem = entitySchemaCatalog.IsSystem
            };
        }

        /// <summary>
        /// Keeps the text before the first underscore that is followed by lowercase letters or
        /// digits and a hyphen; for example, Orders_ab12-x gives Orders. With no match, Match.Index
        /// is 0 and Substring(0, 0) gives an empty name.
        /// </summary>
        private static string GetEntSchName(string catalogName)
        {
            int underscorePositionInCatalogName = Regex.Match(catalogName, @"_([a-z0-9]+-)").Index;

            return catalogName.Substring(0, underscorePositionInCatalogName);
        }

        /// <summary>
        /// A Default with no value is stored as false.
        /// </summary>
        private static bool GetEntSchDefault(EntitySchema entitySchemaCatalog)
        {
            if (entitySchemaCatalog.Default.HasValue)
                return entitySchemaCatalog.Default.Value;

            return false;
        }
    }
}
