using System;
using System.Collections.Generic;
using Vision.Expression.Elements.Functions;

namespace PrireNor.PL.PersistenceEngine.Reflection
{
    /// <summary>
    /// Complete table info of a data object: every field marked with a ColumnAttribute, keyed by
    /// the field name. CompleteTableHelper builds and caches it.
    /// </summary>
    class CompleteTableInfo
    {
        private readonly CompleteTableColumns _columns = new CompleteTableColumns();

        /// <summary>
        /// The table name
        /// </summary>
        public string TableName { get; set; }

        /// <summary>
        /// The key column name; "id" plus the table name when no column is the primary key.
        /// </summary>
        public string Key { get; set; }

        /// <summary>
        /// A flag that indicates if the class has blob (image or varbinary) columns.
        /// </summary>
        public bool HasBlobValues { get; set; }

        /// <summary>
        /// The columns, keyed by field name. An unknown name gives null.
        /// </summary>
        public CompleteTableColumns Columns
        {
            get { return _columns; }
        }
    }

    /// <summary>
    /// Columns of a complete table info, in declaration order; the indexer answers null for an
    /// unknown name.
    /// </summary>
    class CompleteTableColumns : Dictionary<string, ColumnInfo>
    {
        public new ColumnInfo this[string name]
        {
            get
            {
                ColumnInfo columnInfo;
                TryGetValue(name, out columnInfo);
                return columnInfo;
            }
        }
    }
}
