/*
 * Describes application database tables as name records whose subclasses add a single primary-key
 * constraint and an identity column taken from that key column. Callers test HasSinglePrimaryKey
 * or HasIdentity and then cast to AppTableWithSinglePk or AppTableWithIdentity, and the factory
 * relies on each flag matching its type when it collects identities. The column list is the only
 * field that can change after construction, and SetColumns fills it in later.
 */
using PrireNor.Commons.Collections;
using PrireNor.Commons.SchemaDictionary;

namespace Vision.DA.AppTablesSchema
{
    public class AppTable
    {
        private int _id;
        private string _tableName;
        private string _displayTableName;
        private TableContentType _contentType;
        /// <summary>
        /// Null unless a constructor received a list or SetColumns has been called, so readers must
        /// handle null.
        /// </summary>
        private CList<string> _columnsCollection;

        public int Id
        {
            get { return _id; }
        }
        public string TableName 
        {
            get { return _tableName; }
        }
        public string DisplayTableName
        {
            get { return _displayTableName; }
        }
        public TableContentType ContentType
        {
            get { return _contentType; }
        }
        public virtual bool HasSinglePrimaryKey
        {
            get { return false; }
        }
        /// <summary>
        /// False here and true only in AppTableWithIdentity. The factory casts to that type
        /// whenever this is true, so an override must keep the flag and the type in step.
        /// </summary>
        public virtual bool HasIdentity
        {
            get { return false; }
        }
        public CList<string> ColumnsCollection
        {
            get { return _columnsCollection; }
        }

        /// <summary>
        /// Short form for tables outside the schema: the display name repeats the name and the
        /// content type is Undefined.
        /// </summary>
        internal AppTable(int id, string name) : this(id, name, name, TableContentType.Undefined) { }
        internal AppTable(int id, string name, string displayName, TableContentType contentType)
            : this(id, name, displayName, contentType, null) { }
        internal AppTable(int id, string name, string displayName, TableContentType contentType, CList<string> columnsCollection)
        {
            _id = id;
            _tableName = name;
            _displayTableName = displayName;
            _contentType = contentType;
            _columnsCollection = columnsCollection;
        }

        /// <summary>
        /// Replaces the whole list rather than merging. The factory calls this on shared instances
        /// when column details are requested, so every holder of the table sees the new list.
        /// </summary>
        internal void SetColumns(CList<string> columnsCollection)
        {
            _columnsCollection = columnsCollection;
        }

    }



    public class AppTableWithSinglePk : AppTable
    {
        private KeyConstraintDef _primaryKey;

        public KeyConstraintDef PrimaryKey
        {
            get { return _primaryKey; }
        }
        public override bool HasSinglePrimaryKey
        {
            get { return true; }
        }

        internal AppTableWithSinglePk(int id, string name, string displayName, TableContentType contentType, string primaryKeyColumnName)
            : this(id, name, displayName, contentType, primaryKeyColumnName, null) { }
        internal AppTableWithSinglePk(int id, string name, string displayName, TableContentType contentType, string primaryKeyColumnName, CList<string> columnsCollection)
            :base(id, name, displayName, contentType, columnsCollection)
        {
            // The constraint is built from the table name and the one key column.
            _primaryKey = new KeyConstraintDef(name, primaryKeyColumnName);
        }
    }



    public class AppTableWithIdentity : AppTableWithSinglePk
    {
        protected AppTableIdentity _identityColumn;

        public AppTableIdentity IdentityColumn
        {
            get { return _identityColumn; }
        }
        public override bool HasIdentity
        {
            get { return true; }
        }

        internal AppTableWithIdentity(int id, string name, string displayName, TableContentType contentType, string primaryKeyColumnName)
            : this(id, name, displayName, contentType, primaryKeyColumnName, null) { }
        internal AppTableWithIdentity(int id, string name, string displayName, TableContentType contentType, string primaryKeyColumnName, CList<string> columnsCollection)
            :base(id, name, displayName, contentType, primaryKeyColumnName, columnsCollection)
        {
            // The identity column is the primary-key column, and the identity points back to this
            // table, so IdentityColumn.Table is this same instance.
            _identityColumn = new AppTableIdentity(this, primaryKeyColumnName);
        }
    }



    public class AppTableIdentity
    {
        private AppTable _table;
        private string _columnName;

        public AppTable Table
        {
            get { return _table; }
        }
        public string ColumnName
        {
            get { return _columnName; }
        }

        /// <summary>
        /// Table can be an unregistered AppTable with id -1 when the factory creates an identity
        /// for a table name it does not know.
        /// </summary>
        internal AppTableIdentity(AppTable table, string columnName)
        {
            _table = table;
            _columnName = columnName;
        }
    }
}
