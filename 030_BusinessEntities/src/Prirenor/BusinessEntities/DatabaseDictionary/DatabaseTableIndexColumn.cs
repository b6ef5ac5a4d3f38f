/*
 * Maps each row of vwBA_Sync_AllIndexColumns to one column of an index, with its position and its
 * sort-direction text. IndexName plus OrdinalPosition form the composite identity, so an index
 * over two columns gives two rows that share IndexName.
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
    [Table(Name="vwBA_Sync_AllIndexColumns")]
	public class DatabaseTableIndexColumn
	{
        private string _indexName;

        private System.Nullable<int> _ordinalPosition;

        private string _columnName;

        private string _orderType;

        public DatabaseTableIndexColumn()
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

        /// <summary>
        /// Typed int? even though it is part of the key, unlike the int Ordinal used in the
        /// primary, unique and foreign key column classes.
        /// </summary>
        [Column(Name = "ORDINAL_POSITION", IsPrimaryKey = true)]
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

        [Column(Name = "COLUMN_NAME")]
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
        /// Kept as the raw text of ORDER_TYPE; nothing here converts it into another type.
        /// </summary>
        [Column(Name = "ORDER_TYPE")]
        public string OrderType
        {
            get
            {
                return this._orderType;
            }
            set
            {
                this._orderType = value;
            }
        }
	}
}
