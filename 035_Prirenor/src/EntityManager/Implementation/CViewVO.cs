/*
 * Describes a database view through a TableInfo, exposing its name, schema and schema-scoped name
 * by delegation.
 */
namespace PrireNor.EntityManager.Implementation
{
    public struct CViewVO
    {
        public TableInfo ViewInfo { get; internal set; }

        public string TableName { get { return this.ViewInfo.TableName; } }

        public string TableSchema { get { return this.ViewInfo.TableSchema; } }
        public string SchemaScopedTableName { get{ return this.ViewInfo.SchemaScopedTableName; }}
    }
}
