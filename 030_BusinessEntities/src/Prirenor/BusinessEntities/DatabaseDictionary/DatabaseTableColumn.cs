/*
 * Maps each row of vwBA_Sync_AllColumns to one column description: type, length and precision
 * figures, default, nullability, computed formula and identity settings. TableName plus ColumnName
 * form the composite identity, so a column is found by both names together. Most numeric and flag
 * members are nullable so that NULLs in the view load as null. ColumnIsidentity is the exception
 * and needs a value in every row. Default and identity details also come on their own from
 * DatabaseTableColumnDefault and DatabaseTableIdentity, which map other views and are not linked
 * here by any association.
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
    [Table(Name = "vwBA_Sync_AllColumns")]
    public class DatabaseTableColumn
    {
        private string _tableName;

        private string _columnName;

        private string _dataType;

        private string _dataTypeName;

        /// <summary>
        /// A NULL in CHARACTER_MAXIMUM_LENGTH, NUMERIC_PRECISION or NUMERIC_SCALE loads as null
        /// rather than 0, so code reading these must not treat null as a zero length or precision.
        /// </summary>
        private System.Nullable<int> _characterMaximumLength;

        private System.Nullable<int> _numericPrecision;

        private System.Nullable<int> _numericScale;

        /// <summary>
        /// bool?, so this flag can be true, false or null. ColumnDefault and ColumnDefaultName are
        /// separate strings that can be null whatever this flag holds.
        /// </summary>
        private System.Nullable<bool> _columnHasdefault;

        private string _columnDefault;

        private string _columnDefaultName;

        /// <summary>
        /// Nullable even though it orders columns within a table. In an ascending sort, null
        /// positions come first, both with LINQ in memory and on SQL Server.
        /// </summary>
        private System.Nullable<int> _ordinalPosition;

        /// <summary>
        /// IsNullable, ColumnHasdefault and IsComputed are bool?, while ColumnIsidentity is an int,
        /// so these flags are tested with different types.
        /// </summary>
        private System.Nullable<bool> _isNullable;

        private System.Nullable<int> _datetimePrecision;

        /// <summary>
        /// The mapping does not tie Formula to IsComputed; each is read as the view returns it.
        /// </summary>
        private System.Nullable<bool> _isComputed;

        private string _formula;

        /// <summary>
        /// A non-nullable int, so a NULL COLUMN_ISIDENTITY in any row makes LINQ to SQL fail to
        /// materialize that row instead of loading a default.
        /// </summary>
        private int _columnIsidentity;

        /// <summary>
        /// Seed and increment are double?, so whole-number identity values arrive as floating
        /// point. For example, a seed of 1 arrives as the double 1.0 and must be converted before
        /// it is used as an int.
        /// </summary>
        private System.Nullable<double> _identitySeed;

        private System.Nullable<double> _identityIncr;

        public DatabaseTableColumn()
        {
        }

        /// <summary>
        /// One half of the composite key, with ColumnName below as the other half. The DataContext
        /// identifies a row only by the pair.
        /// </summary>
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

        [Column(Name = "COLUMN_NAME", IsPrimaryKey = true)]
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

        [Column(Name = "DATA_TYPE")]
        public string DataType
        {
            get
            {
                return this._dataType;
            }
            set
            {
                this._dataType = value;
            }
        }

        [Column(Name = "DATA_TYPE_NAME")]
        public string DataTypeName
        {
            get
            {
                return this._dataTypeName;
            }
            set
            {
                this._dataTypeName = value;
            }
        }

        [Column(Name = "CHARACTER_MAXIMUM_LENGTH")]
        public System.Nullable<int> CharacterMaximumLength
        {
            get
            {
                return this._characterMaximumLength;
            }
            set
            {
                this._characterMaximumLength = value;
            }
        }

        [Column(Name = "NUMERIC_PRECISION")]
        public System.Nullable<int> NumericPrecision
        {
            get
            {
                return this._numericPrecision;
            }
            set
            {
                this._numericPrecision = value;
            }
        }

        [Column(Name = "NUMERIC_SCALE")]
        public System.Nullable<int> NumericScale
        {
            get
            {
                return this._numericScale;
            }
            set
            {
                this._numericScale = value;
            }
        }

        [Column(Name = "COLUMN_HASDEFAULT")]
        public System.Nullable<bool> ColumnHasdefault
        {
            get
            {
                return this._columnHasdefault;
            }
            set
            {
                this._columnHasdefault = value;
            }
        }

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

        [Column(Name = "COLUMN_DEFAULT_NAME")]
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

        [Column(Name = "IS_NULLABLE")]
        public System.Nullable<bool> IsNullable
        {
            get
            {
                return this._isNullable;
            }
            set
            {
                this._isNullable = value;
            }
        }

        [Column(Name = "DATETIME_PRECISION")]
        public System.Nullable<int> DatetimePrecision
        {
            get
            {
                return this._datetimePrecision;
            }
            set
            {
                this._datetimePrecision = value;
            }
        }

        [Column(Name = "IS_COMPUTED")]
        public System.Nullable<bool> IsComputed
        {
            get
            {
                return this._isComputed;
            }
            set
            {
                this._isComputed = value;
            }
        }

        [Column(Name = "FORMULA")]
        public string Formula
        {
            get
            {
                return this._formula;
            }
            set
            {
                this._formula = value;
            }
        }

        [Column(Name = "COLUMN_ISIDENTITY")]
        public int ColumnIsidentity
        {
            get
            {
                return this._columnIsidentity;
            }
            set
            {
                this._columnIsidentity = value;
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
