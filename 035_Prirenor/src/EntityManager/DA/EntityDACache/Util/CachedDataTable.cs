/*
 * Keeps one query's full result in memory and hands out per-entity slices of it. The first read
 * runs the SQL once into a DataTable, then groups its rows by the entity id column into a
 * dictionary; each step is lazy and guarded by double-checked locking on its own lock object.
 * GetEntityRowsList returns the grouped rows, and GetEntityRowsTable copies them into a new table
 * with the cached column names and types. Once loaded, neither cache is reset by this class.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Prirenor.DA;
using Prirenor.DA.Defs;

namespace PrireNor.EntityManager.DA.EntityDACache.Util
{
    /// <summary>
    /// Lazy loaded cache the for DataTable object
    /// </summary>
    internal class CachedDataTable
    {
        /// <summary>
        /// Guards only the table load; building the rows takes _lockObjectRows and then reaches
        /// this lock through DataTableCache, so the two locks are always taken in that order.
        /// </summary>
        private object _lockObjectTable = new object();

        private DataTable _dataTableCache;
        private DataTable DataTableCache
        {
            get
            {
                if (this._dataTableCache == null)
                {
                    lock (this._lockObjectTable)
                    {
                        // The second check inside the lock stops a thread that was waiting from
                        // running the query again.
                        if (this._dataTableCache == null)
                        {
                            //Loads the DataTable cache if is null lazy loading
                            this.LoadDatatableCache();
                        }
                    }
                }

                return this._dataTableCache;
            }
        }

        private object _lockObjectRows = new object();

        private CConfiguration _databaseConfiguration;
        /// <summary>
        /// Maps each entity id to the cached rows of that entity; ids with no rows have no key.
        /// </summary>
        private Dictionary<int, List<DataRow>> _rowsCache;
        private string _sqlText;
        private string _dataTableName;
        private string _entityIdColumnName;

        private Dictionary<int, List<DataRow>> RowsDictionaryCache
        {
            get
            {
                if (this._rowsCache == null)
                {
                    lock (this._lockObjectRows)
                    {
                        if (this._rowsCache == null)
                        {
                            //Loads rows cache if is null lazy loading
                            this.LoadRowsCache();
                        }
                    }
                }

                return this._rowsCache;
            }
        }

        internal CachedDataTable(CConfiguration databaseConfiguration, string sqlText, string dataTableName, string entityIdColumnName)
        {
            this._databaseConfiguration = databaseConfiguration;
            this._sqlText = sqlText;
            this._dataTableName = dataTableName;
            this._entityIdColumnName = entityIdColumnName;
        }

        public List<DataRow> GetEntityRowsList(int entityId)
        {
            List<DataRow> entityRows;
            // A found id returns the list held in the cache itself, so changing it changes the
            // cache; an unknown id gets a new empty list that is not stored.
            if (!RowsDictionaryCache.TryGetValue(entityId, out entityRows))
            {
                entityRows = new List<DataRow>();
            }

            return entityRows;
        }

        public DataTable GetEntityRowsTable(int entityId)
        {
            // The copy carries only column names and types, with no keys or constraints. Example:
            // an entity with 3 cached rows gives a 3-row table, and an unknown id gives the
            // columns with no rows.
            var entityRows = new DataTable(_dataTableName);
            
            //Prepare column schema
            foreach (DataColumn cachedColumn in DataTableCache.Columns)
            {
                entityRows.Columns.Add(cachedColumn.ColumnName, cachedColumn.DataType);
            }

            //Import to the new DataTable the cached rows related with the entityId
            foreach (DataRow cachedRow in GetEntityRowsList(entityId))
            {
                DataRow newRow = entityRows.NewRow();
                foreach (DataColumn cachedColumn in DataTableCache.Columns)
                {
                    newRow[cachedColumn.ColumnName] = cachedRow[cachedColumn];
                }
                entityRows.Rows.Add(newRow);
            }

            return entityRows;
        }

        /// <summary>
        /// Load the DataTable cache
        /// </summary>
        private void LoadDatatableCache()
        {
            var dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(_databaseConfiguration);
            _dataTableCache = dataProvider.RunQuery(_sqlText, _dataTableName).Tables[0];
        }

        /// <summary>
        /// Load the rows cache into a Dictionary, creating groups of rows based on the table entityIdColumn column
        /// value, and injecting the reference of the row into each group.
        /// </summary>
        private void LoadRowsCache()
        {
            var rowsCache = new Dictionary<int, List<DataRow>>();
            var entityIdColumn = DataTableCache.Columns[_entityIdColumnName];
            foreach (DataRow row in DataTableCache.Rows)
            {
                // A DBNull id makes Convert.ToInt32 throw, which stops the load and leaves
                // _rowsCache null.
                var entityId = Convert.ToInt32(row[entityIdColumn]);

                List<DataRow> entityRows;
                if (!rowsCache.TryGetValue(entityId, out entityRows))
                {
                    //If there's no information then empty array
                    entityRows = new List<DataRow>();
                    rowsCache.Add(entityId, entityRows);
                }

                entityRows.Add(row);
            }

            // Assigned only after grouping ends, so a thread that passes the outer null check
            // never sees a half-built dictionary.
            _rowsCache = rowsCache;
        }
    }
}
