/*
 * Turns a relational XSL row into a catalog EntitySchemaXsl object whose parent is the entity
 * schema's GUID. The catalog name joins the XSL name and its own GUID with an underscore, so equal
 * names stay distinct.
 */
using Prirenor.Metadata.Adapter.Interfaces;
using Prirenor.Metadata.Adapter.AdapterPostDeployment.Entities.Relational;
using Prirenor.DA;

namespace Prirenor.Metadata.Adapter.MigratorForStudio.Entities.Mappers
{
    internal class EntitySchemaXslMapper : IMapper
    {
        public Prirenor.Interfaces.MetadataManager.MetadataObjectAdapter BuildCatalogObject(IRelationalObject relationalObject, CConfiguration configuration)
        {
            EntitySchemaXslRelational entitySchemaXslRelational = (EntitySchemaXslRelational)relationalObject;
            // The file content and direction are copied unchanged, and DeployOnParent is fixed to
            // true, as in the entity schema mapper.
            Prirenor.Metadata.Entities.EntitySchemaXsl entitySchemaXsl = new Metadata.Entities.EntitySchemaXsl
            {
                ParentId = entitySchemaXslRelational.GuidEntitySchema,
                CatalogName = entitySchemaXslRelational.XslName + "_" + entitySchemaXslRelational.GuidEntitySchemaXsl,
                Id = entitySchemaXslRelational.GuidEntitySchemaXsl,
                Description = entitySchemaXslRelational.XslDescription,
                File = entitySchemaXslRelational.XslFile,
                Direction = entitySchemaXslRelational.XslDirection,
                DeployOnParent = true,
                MetadataState = entitySchemaXslRelational.DplyEntitySchemaXsl
            };

            return entitySchemaXsl;
        }
    }
}
