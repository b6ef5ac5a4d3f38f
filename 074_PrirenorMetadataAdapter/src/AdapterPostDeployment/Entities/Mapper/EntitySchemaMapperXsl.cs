/*
 * Maps a catalog schema XSL into its relational row, resolving its own id and its parent schema's
 * id through the context's RelationGuidId.
 */
using Prirenor.Metadata.Adapter.AdapterPostDeployment.Entities.Relational;
using Prirenor.Metadata.Entities;
using System.Text.RegularExpressions;

namespace Prirenor.Metadata.Adapter.AdapterPostDeployment.Entities.Mapper
{
    internal static class EntitySchemaMapperXsl
    {
        internal static EntitySchemaXslRelationalAdapter BuildRelationalObjectFromCatalogObject(EntitySchemaXsl entitySchemaXslCatalog,
            EntitySchemaXslMapperContext entitySchemaXslMapperContext)
        {
            return new EntitySchemaXslRelationalAdapter
            {
                IdEntitySchemaXsl = entitySchemaXslMapperContext.RelationGuidId.GetId(entitySchemaXslCatalog.Id.Value, Interfaces.TableType.EntitySchemaXsl),
                IdEntitySchema = entitySchemaXslMapperContext.RelationGuidId.GetId(entitySchemaXslCatalog.ParentId.Value, Interfaces.TableType.EntitySchema),
                XslName = GetEntSchXslName(entitySchemaXslCatalog.CatalogName),
                XslDescription = entitySchemaXslCatalog.Description,
                XslFile = entitySchemaXslCatalog.File,
                XslDirection = entitySchemaXslCatalog.Direction,
                GuidEntitySchemaXsl = entitySchemaXslCatalog.Id.Value,
                DplyEntitySchemaXsl = 0,
                IsSystem = entitySchemaXslCatalog.IsSystem
            };
        }

        /// <summary>
        /// This uses the same trimming as EntitySchemaMapper.GetEntSchName: it cuts at the first
        /// underscore followed by lowercase letters or digits and a hyphen, and gives an empty name
        /// when nothing matches.
        /// </summary>
        private static string GetEntSchXslName(string catalogName)
        {
            int underscorePositionInCatalogName = Regex.Match(catalogName, @"_([a-z0-9]+-)").Index;

            return catalogName.Substring(0, underscorePositionInCatalogName);
        }
    }
}
