/*
 * Maps each row of vwBA_Sync_AllUKeys to a unique constraint name and its table, keyed by
 * ConstraintName alone, so that name must not repeat across tables in the view. The constraint's
 * columns are in DatabaseTableUniqueKeyColumn, matched by ConstraintName without a mapped
 * association.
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
    [Table(Name="vwBA_Sync_AllUKeys")]
	public class DatabaseTableUniqueKey
	{
        private string _constraintName;

        private string _tableName;

        public DatabaseTableUniqueKey()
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
	}
}
