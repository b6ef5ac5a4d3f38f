/*
 * Maps each row of vwBA_Sync_AllFKeys to one column pair of a foreign key: the referenced column
 * and the referencing column. FkName plus Ordinal form the composite identity, so a two-column key
 * yields two rows that share FkName and differ in Ordinal.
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
    [Table(Name = "vwBA_Sync_AllFKeys")]
    public class DatabaseForeignKeyColumn
    {
        private string _fkName;

        private int _ordinal;

        private string _pkColumnName;

        private string _fkColumnName;

        public DatabaseForeignKeyColumn()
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
        /// A non-nullable int that is part of the key, so every row needs a value. Putting the
        /// pairs of one key in order means sorting on it.
        /// </summary>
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

        [Column(Name = "PK_COLUMN_NAME", CanBeNull = false)]
        public string PkColumnName
        {
            get
            {
                return this._pkColumnName;
            }
            set
            {
                this._pkColumnName = value;
            }
        }

        [Column(Name = "FK_COLUMN_NAME", CanBeNull = false)]
        public string FkColumnName
        {
            get
            {
                return this._fkColumnName;
            }
            set
            {
                this._fkColumnName = value;
            }
        }
    }
}
