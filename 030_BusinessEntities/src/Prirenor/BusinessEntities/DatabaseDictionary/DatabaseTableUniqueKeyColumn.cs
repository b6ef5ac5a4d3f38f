/*
 * Maps each row of vwBA_Sync_AllUKeyCols to one column of a unique constraint, with the same
 * layout as DatabaseTablePrimaryKeyColumn. ConstraintName plus Ordinal form the composite
 * identity, so a two-column constraint gives two rows sharing ConstraintName and ordered by
 * Ordinal. The owning table is read from DatabaseTableUniqueKey.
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
    [Table(Name="vwBA_Sync_AllUKeyCols")]
	public class DatabaseTableUniqueKeyColumn
	{
        private string _constraintName;

        private int _ordinal;

        private string _columnName;

        public DatabaseTableUniqueKeyColumn()
        {
        }

        [Column(Name = "CONSTRAINT_NAME", IsPrimaryKey = true)]
        public string ConstraintName
        {
            get
            {
                return this._constraintName;
            }
            set
            {
                this._constraintName = value;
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
