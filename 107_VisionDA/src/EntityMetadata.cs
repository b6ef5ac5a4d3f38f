/*
 * Plain struct grouping an integer entity type with a table name and a column name.
 */
namespace Vision.DA
{
    struct EntityMetadata
    {
        public int EntityType;
        public string TableName;
        public string PkColumn;
    }
}
