/*
 * Maps each row of vwBA_Sync_AllPKeys to one column of a primary key. PkName plus Ordinal form the
 * composite identity, so a key over three columns yields three rows with one PkName and three
 * Ordinal values. These rows carry no table name; that comes from DatabaseTablePrimaryKey through
 * the shared PkName.
 */
using System.Data.Common;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Linq.Expressions;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Data.Odbc;

namespace PrireNor.BusinessEntities.DatabaseDictionary
{
    [Table(Name="vwBA_Sync_AllPKeys")]
	public class DatabaseTablePrimaryKeyColumn
	{
        private string _pkName;

        private int _ordinal;

        private string _columnName;

        public DatabaseTablePrimaryKeyColumn()
        {
        }

        [Column(Name = "PK_NAME", IsPrimaryKey = true)]
        public string PkName
        {
            get
            {
                return this._pkName;
            }
            set
            {
                this._pkName = value;
            }
        }

        [Column(Name = "ORDINAL", IsPrimaryKey = true)]
        public int Ordinal
        {
            get
            {
                return this._ordinal;
            }
            set
            {
                this._ordinal = value;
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
	}
}
