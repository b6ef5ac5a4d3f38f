/*
 * Maps each row of the view vwBA_Sync_AllFKeyDefs to one foreign key through LINQ to SQL
 * attributes. Each object carries the key name, the referenced and referencing table names, the
 * name of the primary key it points at, and three integer rule codes. FkName alone is the mapped
 * identity, so a DataContext treats two rows with the same FkName as one entity. The per-column
 * pairs sit in DatabaseForeignKeyColumn under the same FkName, and no association links the two
 * classes, so callers join on that name themselves.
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
    [Table(Name = "vwBA_Sync_AllFKeyDefs")]
    public class DatabaseForeignKey
    {
        private string _fkName;

        private string _pkTableName;

        private string _fkTableName;

        /// <summary>
        /// int? so that a NULL UPDATE_RULE in the view loads as null instead of failing
        /// materialization. DeleteRule and Deferrability are typed the same way for the same
        /// reason.
        /// </summary>
        private System.Nullable<int> _updateRule;

        private System.Nullable<int> _deleteRule;

        /// <summary>
        /// PK_NAME is also the key column of DatabaseTablePrimaryKey, but nothing in this class
        /// maps a link to that class.
        /// </summary>
        private string _pkName;

        private System.Nullable<int> _deferrability;

        public DatabaseForeignKey()
        {
        }

        [Column(Name = "FK_NAME", IsPrimaryKey = true)]
        public string FkName
        {
            get
            {
                return this._fkName;
            }
            set
            {
                this._fkName = value;
            }
        }

        /// <summary>
        /// CanBeNull = false on both table names and on PkName marks them as required, while the
        /// three rule codes stay nullable.
        /// </summary>
        [Column(Name = "PK_TABLE_NAME", CanBeNull = false)]
        public string PkTableName
        {
            get
            {
                return this._pkTableName;
            }
            set
            {
                this._pkTableName = value;
            }
        }

        [Column(Name = "FK_TABLE_NAME", CanBeNull = false)]
        public string FkTableName
        {
            get
            {
                return this._fkTableName;
            }
            set
            {
                this._fkTableName = value;
            }
        }

        [Column(Name = "UPDATE_RULE")]
        public System.Nullable<int> UpdateRule
        {
            get
            {
                return this._updateRule;
            }
            set
            {
                this._updateRule = value;
            }
        }

        [Column(Name = "DELETE_RULE")]
        public System.Nullable<int> DeleteRule
        {
            get
            {
                return this._deleteRule;
            }
            set
            {
                this._deleteRule = value;
            }
        }

        [Column(Name = "PK_NAME", CanBeNull = false)]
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

        [Column(Name = "DEFERRABILITY")]
        public System.Nullable<int> Deferrability
        {
            get
            {
                return this._deferrability;
            }
            set
            {
                this._deferrability = value;
            }
        }
    }
}
