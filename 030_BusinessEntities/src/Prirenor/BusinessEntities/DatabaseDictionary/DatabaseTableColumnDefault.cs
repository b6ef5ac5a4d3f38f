/*
 * Maps each row of vwBA_Sync_AllDefaults to one default on a table column. The key is TableName
 * plus ColumnDefaultName rather than the column name. The same fields appear on
 * DatabaseTableColumn, but here ColumnName is required and the default's name is part of the
 * identity. As a result, one table can list several defaults, each under its own name.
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
    [Table(Name = "vwBA_Sync_AllDefaults")]
    public class DatabaseTableColumnDefault
    {
        private string _tableName;

        private string _columnDefaultName;

        private string _columnName;

        private string _columnDefault;

        private System.Nullable<int> _ordinalPosition;

        public DatabaseTableColumnDefault()
        {
        }

        [Column(Name = "TABLE_NAME", IsPrimaryKey = true)]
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

        /// <summary>
        /// Because the key uses the default's name, two rows for the same column with different
        /// default names stay distinct objects.
        /// </summary>
        [Column(Name = "COLUMN_DEFAULT_NAME", IsPrimaryKey = true)]
        public string ColumnDefaultName
        {
            get
            {
                return this._columnDefaultName;
            }
            set
            {
                this._columnDefaultName = value;
            }
        }

        [Column(Name = "COLUMN_NAME", CanBeNull = false)]
        public string ColumnName
        {
            get
            {
                return this._columnName;
            }
            set
            {
                this._columnName = value;
            }
        }

        /// <summary>
        /// Unlike ColumnName, this has no CanBeNull = false, so a row may load with no default
        /// expression text.
        /// </summary>
        [Column(Name = "COLUMN_DEFAULT")]
        public string ColumnDefault
        {
            get
            {
                return this._columnDefault;
            }
            set
            {
                this._columnDefault = value;
            }
        }

        [Column(Name = "ORDINAL_POSITION")]
        public System.Nullable<int> OrdinalPosition
        {
            get
            {
                return this._ordinalPosition;
            }
            set
            {
                this._ordinalPosition = value;
            }
        }
    }
}
