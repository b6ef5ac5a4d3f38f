/*
 * Extends the entity metadata with the key table name and the business key value that virtual
 * entity data access needs. FromEntity copies all seven fields from a CEntity, including the
 * inherited ones, without calling the base factory.
 */
using PrireNor.Defs;

namespace PrireNor.EntityManager.DA
{
    internal class VirtualEntityMetadata : EntityMetadata
    {
        public string EntityKeySource;
        public BusinessKeyValue BusinessKey;

        public static VirtualEntityMetadata FromEntity(CEntity baseEntity)
        {
            return new VirtualEntityMetadata
            {
                EntityName = baseEntity.Name,
                EntitySource = baseEntity.Source,
                KeyColumn = baseEntity.SurrogateKey,
                KeyValue = baseEntity.SurrogateKeyValue,
                KeyType = baseEntity.SurrogateKeyType,
                EntityKeySource = baseEntity.EntityKeySource,
                BusinessKey = baseEntity.BusinessKey
            };
        }
    }
}
