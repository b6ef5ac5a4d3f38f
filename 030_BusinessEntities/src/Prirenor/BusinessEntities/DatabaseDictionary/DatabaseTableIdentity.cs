/*
 * Maps each row of vwBA_Sync_AllIdentities to a table's identity column, with its seed and
 * increment. TableName alone is the mapped identity, so a DataContext keeps at most one such
 * object per table. A second row for the same table resolves to the object already cached.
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
    [Table(Name="vwBA_Sync_AllIdentities")]
	public class DatabaseTableIdentity
	{
        private string _tableName;

        private string _columnName;

        /// <summary>
        /// double?, as in DatabaseTableColumn. NULLs load as null, and whole-number seeds arrive as
        /// doubles, so convert them before comparing with int values.
        /// </summary>
        private System.Nullable<double> _identitySeed;

        private System.Nullable<double> _identityIncr;

        public DatabaseTableIdentity()
        {
        }

        [Column(Name = "TABLE_NAME", IsPrimaryKey=true)]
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

        [Column(Name = "IDENTITY_SEED")]
        public System.Nullable<double> IdentitySeed
        {
            get
            {
                return this._identitySeed;
            }
            set
            {
                this._identitySeed = value;
            }
        }

        [Column(Name = "IDENTITY_INCR")]
        public System.Nullable<double> IdentityIncr
        {
            get
            {
                return this._identityIncr;
            }
            set
            {
                this._identityIncr = value;
            }
        }
	}
}
