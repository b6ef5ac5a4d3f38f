/*
 * Contract that produces one schema script string from an entities catalog context.
 */
namespace Prirenor.Metadata.Adapter.AdapterPostDeployment.EntityTables
{
    interface IEntitiesSchemaBuilder
    {
        string GetScript(EntitiesCatalogContext entitiesCatalogContext);
    }
}
