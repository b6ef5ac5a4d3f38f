/*
 * Holds an entity's name, source table, surrogate key column, key value and key type as plain
 * public fields, which FromEntity fills by copying the matching name, source and surrogate key
 * properties of a CEntity.
 */
using PrireNor.Defs;

namespace PrireNor.EntityManager.DA
{
    internal class EntityMetadata
    {
        public string EntityName;
        public string EntitySource;
        public string KeyColumn;
        public object KeyValue;
        public EntityKeyType KeyType;

        public static EntityMetadata FromEntity(CEntity baseEntity)
        {
            return new EntityMetadata
            {
                EntityName = baseEntity.Name,
                EntitySource = baseEntity.Source,
                KeyColumn = baseEntity.SurrogateKey,
                KeyValue = baseEntity.SurrogateKeyValue,
                KeyType = baseEntity.SurrogateKeyType,
            };
        }
    }
}
