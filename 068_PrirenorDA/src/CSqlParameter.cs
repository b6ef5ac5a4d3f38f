using System;

namespace Prirenor.DA
{
    ///<summary>
    /// Represents the parameter of a SQL Server database.
    ///</summary>
    public class CSqlParameter : IParameter
    {
        private Defs.EDataType dataType = Defs.EDataType.Int;
        private System.Data.SqlDbType dbDataType = System.Data.SqlDbType.Int;
        private System.Data.ParameterDirection direction = System.Data.ParameterDirection.Input;
        private string paramName;
        private int size = 0;
        private byte precision = 0;
        private byte scale = 0;
        private object paramValue = null;
        private string sourceColumn = null;
        private bool useCurrentSourceColumnValue = true;
        private string originalParamName;

        /// <summary>
        /// Initializes new CSqlParameter
        /// </summary>
        /// <param name="sParameterName">Parameter name in database</param>
        /// <param name="eDataType">Data type</param>
        /// <param name="iSize">Size</param>
        /// <param name="oValue">Value in query</param>
        public CSqlParameter(string sParameterName, Defs.EDataType eDataType, int iSize, object oValue)
        {
            this.ParameterName = sParameterName;
            this.dataType = eDataType;
            // The SQL Server type is always derived from the generic type, so any earlier DataType
            // override is replaced whenever the type is assigned.
            this.dbDataType = CSqlParameter.getSqlDataType(eDataType);
            this.size = iSize;
            this.paramValue = oValue;
            this.direction = System.Data.ParameterDirection.Input;
        }

        /// <summary>
        /// Initializes new CSqlParameter
        /// </summary>
        /// <param name="sParameterName">Parameter name in database</param>
        /// <param name="eDataType">Data type</param>
        /// <param name="iSize">Size</param>
        /// <param name="oValue">Value in query</param>
        /// <param name="eDirection">Parameter direction</param>
        public CSqlParameter(string sParameterName, Defs.EDataType eDataType, int iSize, object oValue, Defs.EParamDirection eDirection)
        {
            this.ParameterName = sParameterName;
            this.dataType = eDataType;
            this.dbDataType = CSqlParameter.getSqlDataType(eDataType);
            this.size = iSize;
            this.paramValue = oValue;
            // This cast assumes EParamDirection uses the same numeric values as
            // System.Data.ParameterDirection.
            this.direction = (System.Data.ParameterDirection)eDirection;
        }

        /// <summary>
        /// Initializes new CSqlParameter
        /// </summary>
        /// <param name="sParameterName">Parameter name in database</param>
        /// <param name="eDataType">Data type</param>
        /// <param name="iSize">Parameter size</param>
        /// <param name="oValue">Value in query</param>
        public CSqlParameter(string sParameterName, Defs.EDataType eDataType, int iSize, byte iPrecision, byte iScale, object oValue, Defs.EParamDirection eDirection)
        {
            this.ParameterName = sParameterName;
            this.dataType = eDataType;
            this.dbDataType = CSqlParameter.getSqlDataType(eDataType);
            this.size = iSize;
            this.precision = iPrecision;
            this.scale = iScale;
            this.paramValue = oValue;
            this.direction = (System.Data.ParameterDirection)eDirection;
        }

        /// <summary>
        /// Initializes new CSqlParameter
        /// </summary>
        /// <param name="sParameterName">Parameter name in database</param>
        /// <param name="eDataType">Data type</param>
        /// <param name="iSize">Parameter size</param>
        /// <param name="oValue">Value in query</param>
        public CSqlParameter(string sParameterName, Defs.EDataType eDataType, int iSize, byte iPrecision, byte iScale, object oValue,
            Defs.EParamDirection eDirection, string sSourceColumn, bool bUseCurrentSourceColumnValue)
        {
            this.ParameterName = sParameterName;
            this.dataType = eDataType;
            this.dbDataType = CSqlParameter.getSqlDataType(eDataType);
            this.size = iSize;
            this.precision = iPrecision;
            this.scale = iScale;
            this.paramValue = oValue;
            this.direction = (System.Data.ParameterDirection)eDirection;
            this.sourceColumn = sSourceColumn;
            this.useCurrentSourceColumnValue = bUseCurrentSourceColumnValue;
        }

        #region IParameter Members

        /// <summary>
        /// Gets or sets the parameter name.
        /// </summary>
        public string ParameterName
        {
            get { return paramName; }
            set
            {
                string paramValue = value;
                originalParamName = value;
                // Any '@' characters are stripped and a single leading '@' is added, so "id",
                // "@id" and "@@id" all become "@id". OriginalName keeps the text as passed in, and
                // a null value throws.
                paramName = "@" + paramValue.Replace("@", string.Empty);
            }
        }

        /// <summary>
        /// Gets the Original name for the parameter
        /// </summary>
        public string OriginalName
        {
            get { return originalParamName; }
        }

        /// <summary>
        /// Gets the type of the parameter.
        /// </summary>
        public Defs.EDataType Type
        {
            get { return dataType; }
            // Setting Type recomputes DataType, so any explicit DataType must be set after Type.
            set { dataType = value; this.dbDataType = CSqlParameter.getSqlDataType(dataType); }
        }

        /// <summary>
        /// Gets or sets the size of data.
        /// </summary>
        public int Size
        {
            get { return size; }
            set { size = value; }
        }

        /// <summary>
        /// Gets or sets the precision of decimals.
        /// </summary>
        public byte Precision
        {
            get { return precision; }
            set { precision = value; }
        }

        /// <summary>
        /// Gets or sets the scale of decimals.
        /// </summary>
        public byte Scale
        {
            get { return scale; }
            set { scale = value; }
        }


        /// <summary>
        /// Gets or sets the data of an input parameter.
        /// </summary>
        public object Value
        {
            get { return paramValue; }
            set
            {
                paramValue = value;
            }
        }

        /// <summary>
        /// Gets or sets the direction of the parameter.
        /// </summary>
        public Defs.EParamDirection Direction
        {
            // Converting in both directions relies on the two enumerations sharing numeric values.
            get { return (Defs.EParamDirection)direction; }
            set { direction = (System.Data.ParameterDirection)value; }
        }

        /// <summary>
        /// Gets or sets the source column name of the parameter.
        /// </summary>
        public string SourceColumn
        {
            get { return sourceColumn; }
            set { sourceColumn = value; }
        }

        /// <summary>
        /// Gets or sets whether the source column value can be used.
        /// </summary>
        public bool UseCurrentSourceColumnValue
        {
            get { return useCurrentSourceColumnValue; }
            set { useCurrentSourceColumnValue = value; }
        }

        #endregion

        /// <summary>
        /// Gets or sets the SqlType of the parameter.
        /// </summary>
        public System.Data.SqlDbType DataType
        {
            get { return this.dbDataType; }
            set { this.dbDataType = value; }
        }

        /// <summary>
        /// Gets or sets the SqlType for the parameter.
        /// </summary>
        private string sqlType;

        /// <summary>
        /// Gets the SqlType of the parameter.
        /// </summary>
        public string SqlType
        {
            get { return this.sqlType; }
            set { this.sqlType = value; }
        }

        /// <summary>
        /// Gets type name
        /// </summary>
        public string TypeName { get; set; }

        /// <summary>
        /// Gets the SQL type
        /// </summary>
        /// <param name="eDataType">The data type</param>
        /// <returns>The apropiate SqlDbType</returns>
        private static System.Data.SqlDbType getSqlDataType(Defs.EDataType eDataType)
        {
            // Int is the fallback, so generic types without a case are sent as Int.
            System.Data.SqlDbType oSqlDbType = System.Data.SqlDbType.Int;
            switch (eDataType)
            {
                case Defs.EDataType.BigInt:
                    oSqlDbType = System.Data.SqlDbType.BigInt;
                    break;
                case Defs.EDataType.Int:
                    oSqlDbType = System.Data.SqlDbType.Int;
                    break;
                case Defs.EDataType.SmallInt:
                    oSqlDbType = System.Data.SqlDbType.SmallInt;
                    break;
                case Defs.EDataType.TinyInt:
                    oSqlDbType = System.Data.SqlDbType.TinyInt;
                    break;
                case Defs.EDataType.Boolean:
                    oSqlDbType = System.Data.SqlDbType.Bit;
                    break;
                case Defs.EDataType.Decimal:
                    oSqlDbType = System.Data.SqlDbType.Decimal;
                    break;
                case Defs.EDataType.Float:
                    oSqlDbType = System.Data.SqlDbType.Float;
                    break;
                case Defs.EDataType.Money:
                    oSqlDbType = System.Data.SqlDbType.Money;
                    break;
                case Defs.EDataType.Numeric:
                    // Numeric is mapped to Decimal, so values are sent as exact decimals.
                    oSqlDbType = System.Data.SqlDbType.Decimal;
                    break;
                case Defs.EDataType.Real:
                    oSqlDbType = System.Data.SqlDbType.Real;
                    break;
                case Defs.EDataType.DateTime:
                    oSqlDbType = System.Data.SqlDbType.DateTime;
                    break;
                case Defs.EDataType.SmallDateTime:
                    oSqlDbType = System.Data.SqlDbType.SmallDateTime;
                    break;
                case Defs.EDataType.Char:
                    oSqlDbType = System.Data.SqlDbType.Char;
                    break;
                case Defs.EDataType.VarChar:
                    oSqlDbType = System.Data.SqlDbType.VarChar;
                    break;
                case Defs.EDataType.Text:
                    oSqlDbType = System.Data.SqlDbType.Text;
                    break;
                case Defs.EDataType.Binary:
                    oSqlDbType = System.Data.SqlDbType.Binary;
                    break;
                case Defs.EDataType.VarBinary:
                    oSqlDbType = System.Data.SqlDbType.VarBinary;
                    break;
                case Defs.EDataType.Image:
                    // Blob is mapped to the legacy Image type rather than VarBinary.
                    oSqlDbType = System.Data.SqlDbType.Image;
                    break;
                case Defs.EDataType.Guid:
                    oSqlDbType = System.Data.SqlDbType.UniqueIdentifier;
                    break;
                case Defs.EDataType.NChar:
                    oSqlDbType = System.Data.SqlDbType.NChar;
                    break;
                case Defs.EDataType.NVarChar:
                    oSqlDbType = System.Data.SqlDbType.NVarChar;
                    break;
                case Defs.EDataType.NText:
                    oSqlDbType = System.Data.SqlDbType.NText;
                    break;
                case Defs.EDataType.Table:
                    // Table maps to Structured, which a table-valued parameter needs; TypeName
                    // then carries the table type name.
                    oSqlDbType = System.Data.SqlDbType.Structured;
                    break;
                default:
                    break;
            }
            return oSqlDbType;
        }
    }
}
