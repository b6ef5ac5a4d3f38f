/*
 * Holds a primary-key column and its constraint name together with the owning table; TableSchema
 * and TableName read through to that table.
 */
namespace PrireNor.EntityManager.Implementation
{
    public struct CPrimaryKeyVO
    {
        public string ColumnName;        

        public string PrimaryName;

        private TableInfo _table;
        public TableInfo TableInfo
        {
            get{ return _table; }
            internal set {  _table = value; }
        }

        public string TableSchema { get { return _table.TableSchema; } }
        public string TableName { get { return _table.TableName; } }
  }
}
