/*
 * One join edge: foreign-key table and columns matched to primary-key table and columns.
 */
namespace PrireNor.WFES.Query.Engine
{
    internal class TableRelation
    {
        public TableMetadata FKTable;
        public string[] FKColumns;

        public TableMetadata PKTable;
        public string[] PKColumns;

        public EItemType RelationType;
    }
}
