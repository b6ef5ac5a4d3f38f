/*
 * Maps each row of vwBA_Sync_AllPKeyDefs to a primary-key constraint name and its table, keyed by
 * PkName. The constraint's columns are in DatabaseTablePrimaryKeyColumn under the same PkName. No
 * association is mapped, so callers join the two by name.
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
    [Table(Name = "vwBA_Sync_AllPKeyDefs")]
    public class DatabaseTablePrimaryKey
    {
        private string _pkName;

        private string _tableName;

        public DatabaseTablePrimaryKey()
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
