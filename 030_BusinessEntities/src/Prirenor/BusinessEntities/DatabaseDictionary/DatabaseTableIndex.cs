/*
 * Maps each row of vwBA_Sync_AllIndexes to one index of a table, with uniqueness and clustering
 * codes and the time its statistics were last updated. IndexName alone is the mapped identity, so
 * index names must be unique across the whole view, not only within one table; two tables sharing
 * an index name would collapse into one object. The index's columns come from
 * DatabaseTableIndexColumn, matched on IndexName without a declared association.
 */
using System;
using System.Data.Common;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Linq.Expressions;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Data.Odbc;

namespace PrireNor.BusinessEntities.DatabaseDictionary
{
    [Table(Name="vwBA_Sync_AllIndexes")]
	public class DatabaseTableIndex
	{
        private string _indexName;

        private string _tableName;

        /// <summary>
        /// IsUnique and IsClustered are int? rather than bool?, so callers compare numbers, and a
        /// NULL loads as null.
        /// </summary>
        private System.Nullable<int> _isUnique;

        private System.Nullable<int> _isClustered;

        private System.Nullable<System.DateTime> _lastStatsUpdate;

        public DatabaseTableIndex()
        {
        }

        [Column(Name = "INDEX_NAME", IsPrimaryKey = true)]
        public string IndexName
        {
            get
            {
                return this._indexName;
            }
            set
            {
                this._indexName = value;
            }
        }

        [Column(Name = "TABLE_NAME")]
        public string TableName
        {
            get
            {
                return this._tableName;
            }
            set
            {
                this._tableName = value;
            }
        }

        [Column(Name = "IS_UNIQUE")]
        public System.Nullable<int> IsUnique
        {
            get
            {
                return this._isUnique;
            }
            set
            {
                this._isUnique = value;
            }
        }

        [Column(Name = "IS_CLUSTERED")]
        public System.Nullable<int> IsClustered
        {
            get
            {
                return this._isClustered;
            }
            set
            {
                this._isClustered = value;
            }
        }

        [Column(Name = "LAST_STATS_UPDATE")]
        public System.Nullable<System.DateTime> LastStatsUpdate
        {
            get
            {
                return this._lastStatsUpdate;
            }
            set
            {
                this._lastStatsUpdate = value;
            }
        }
	}
}
