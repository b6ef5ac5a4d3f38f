/*
 * Defines ADO.NET reads of entity metadata by numeric entity id, plus the lookup from entity name
 * to that id that a caller holding only a name needs first.
 */
using System.Data;

namespace PrireNor.EntityManager.DA.EntityDACache
{
    internal interface IDatabaseDataProvider
    {
        DataRow GetEntitySourceTypeRow(int entityId);
        DataTable GetEntityMetadataTable(int entityId, bool includeMetadata);
        DataTable GetEntityBusinessKeyAttributesTable(int entityId);
        int GetEntityId(string entityName);
    }
}
