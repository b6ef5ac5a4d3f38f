using System;
using System.Collections.Generic;
using Prirenor.UtilCommon.Locks;
using Vision.Expression.Elements.Functions;

namespace PrireNor.PL.PersistenceEngine.Reflection
{
    /// <summary>
    /// This is a basic table info class.
    /// </summary>
    class BasicTableInfo
    {
        /// <summary>
        /// Guards _columnList only. The other fields are written without it.
        /// </summary>
        private CReaderWriterLockManager _listLock = new CReaderWriterLockManager();

        private string _tableName;

        private string _key;
        private string _guid;
        private string _name;
        private bool _hasName;
        private bool _hasGuid;

        /// <summary>
        /// Created on the first AddColumn.
        /// </summary>
        private System.Collections.Generic.List<ColumnInfo> _columnList;
        private ColumnInfo _keyColumn;

        /// <summary>
        /// The Key property
        /// </summary>
        public string Key
        {
            get { return _key; }
            set 
            { 
                _key = value;                
            }
        }

        /// <summary>
        /// The table name
        /// </summary>
        public string TableName
        {
            get { return _tableName; }
            set { _tableName = value; }
        }

        /// <summary>
        /// A flag that indicates if the class has a guid column.
        /// </summary>
        public bool HasGuid
        {
            get { return _hasGuid; }
            set { _hasGuid = value; }
        }


        /// <summary>
        /// A flag that indicates if the class has a name column.
        /// </summary>
        public bool HasName
        {
            get { return _hasName; }
            set { _hasName = value; }
        }

        /// <summary>
        /// The Id property
        /// </summary>
        public string Id
        {
            // Id is another name for Key. Both read and write _key.
            get { return _key; }
            set { _key = value; }
        }

        /// <summary>
        /// The guid column.
        /// </summary>
        public string Guid
        {
            get { return _guid; }
            set { _guid = value; }
        }

        /// <summary>
        /// The name column.
        /// </summary>
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        /// <summary>
        /// Gets the key column info.
        /// </summary>
        /// <value>The get key column info.</value>
        public ColumnInfo GetKeyColumnInfo
        {
            get { return _keyColumn; }
        }

        /// <summary>
        /// Gets the _table columns.
        /// </summary>
        /// <value>The columns list.</value>
        public List<ColumnInfo> ColumnsList
        {
            get
            {
                // Returns a copy taken under the read lock, so callers can iterate it while
                // columns are being added.
                try
                {
                    _listLock.GetReadLock();
                    return _columnList == null ? new List<ColumnInfo>() : new List<ColumnInfo>(_columnList);
                }
                finally
                {
                    _listLock.ReleaseReadLock(false);
                }
            }
        }

        /// <summary>
        /// Adds the column.
        /// </summary>
        /// <param name="columnInfo">The column info.</param>
        public void AddColumn(ColumnInfo columnInfo)
        {
            try
            {
                _listLock.GetWriteLock();

                if (_columnList == null)
                {
                    _columnList = new List<ColumnInfo>();
                }

                _columnList.Add(columnInfo);
            }
            finally
            {
                _listLock.ReleaseWriteLock();
            }
        }

        /// <summary>
        /// Adds the key column.
        /// </summary>
        /// <param name="columnInfo">The column info.</param>
        public void AddKeyColumn(ColumnInfo columnInfo)
        {
            // The key column also goes into the column list, so ColumnsList includes it alongside
            // the guid and name columns.
            _keyColumn = columnInfo;
            AddColumn(columnInfo);
        }        
    }
}
