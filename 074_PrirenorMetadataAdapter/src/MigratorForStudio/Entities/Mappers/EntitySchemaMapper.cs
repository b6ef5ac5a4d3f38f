/*
 * Turns a relational entity schema row into a catalog EntitySchema object whose parent is the
 * owning entity's GUID. The catalog name is the schema name, an underscore and the schema GUID, so
 * schemas sharing a name still get distinct names, e.g. name Main with GUID g gives Main_g.
 */
using Prirenor.Metadata.Adapter.Interfaces;
using Prirenor.Metadata.Adapter.AdapterPostDeployment.Entities.Relational;
using Prirenor.DA;

namespace Prirenor.Metadata.Adapter.MigratorForStudio.Entities.Mappers
{
    internal class EntitySchemaMapper : IMapper
    {
        public Prirenor.Interfaces.MetadataManager.MetadataObjectAdapter BuildCatalogObject(IRelationalObject relationalObject, CConfiguration configuration)
        {
            EntitySchemaRelational entitySchemaRelational = (EntitySchemaRelational)relationalObject;
            // DeployOnParent is fixed to true here, unlike the application, category and fact
            // mappers, which set it to false.
            Prirenor.Metadata.Entities.EntitySchema entitySchema = new Metadata.Entities.EntitySchema
            {
                ParentId = entitySchemaRelational.GuidEnt,
                Id = entitySchemaRelational.GuidEntitySchema,
                CatalogName = entitySchemaRelational.EntSchName + "_" + entitySchemaRelational.GuidEntitySchema,
                Description = entitySchemaRelational.EntSchDescription,
                Default = entitySchemaRelational.EntSchDefault,
                Xml = entitySchemaRelational.EntSchXml,
                DeployOnParent = true,
                MetadataState = entitySchemaRelational.DplyEntitySchema
            };
            return entitySchema;
        }
    }
}
