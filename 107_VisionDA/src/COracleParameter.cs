namespace Vision.DA
{
    using System;
    using Oracle.DataAccess.Client;

    using System.Data;
    using Vision.Defs;

    /// <summary>
    /// Parameter for Oracle
    /// </summary>
    public class COracleParameter : IParameter
    {
        private EDataType dataType;
        private OracleDbType dbDataType;
        private ParameterDirection direction;
        private string paramName;
        private Int32 size;
        private Byte precision;
        private Byte scale;
        private Object paramValue;

        private string sourceColumn;
        private bool useCurrentSourceColumnValue;

        /// <summary>
        /// COracleParameter constructor.
        /// </summary>
        /// <param name="sParameterName">Parameter Name</param>
        /// <param name="eDataType">Generic data type</param>
        /// <param name="iSize">Size</param>
        /// <param name="oValue">Value</param>
        /// <returns>The newly created COracleParameter</returns>
        public COracleParameter(string sParameterName, EDataType eDataType, int iSize, object oValue)
        {
            byte precision = 0;
            byte scale = 0;

            // iSize is replaced by the value GetColumnParameters computes; it changes only for
            // Guid, which becomes 36.
            GetColumnParameters(eDataType, iSize, out precision, out scale, out iSize);

            // A leading "@" is removed, e.g. "@id" becomes "id", because Oracle bind names do not
            // use that prefix.
            paramName = GetCleanParameterName(sParameterName);
            dataType = eDataType;
            dbDataType = getOracleDataType(eDataType);
            size = iSize;
            this.precision = precision;
            this.scale = scale;
            paramValue = oValue;
            direction = ParameterDirection.Input;
        }

        public COracleParameter(string sParameterName, EDataType eDataType, int iSize, object oValue, EParamDirection eDirection)
        {
            byte precision = 0;
            byte scale = 0;

            GetColumnParameters(eDataType, iSize, out precision, out scale, out iSize);

            paramName = GetCleanParameterName(sParameterName);
            dataType = eDataType;
            dbDataType = getOracleDataType(eDataType);
            size = iSize;
            this.precision = precision;
            this.scale = scale;
            paramValue = oValue;
            // EParamDirection is cast straight to ParameterDirection, so its numeric values must
            // match the ADO.NET enum.
            direction = (ParameterDirection)eDirection;
        }

        /// <summary>
        /// Constructor with Direction
        /// </summary>
        /// <param name="sParameterName"></param>
        /// <param name="eDataType"></param>
        /// <param name="iSize"></param>
        /// <param name="iPrecision"></param>
        /// <param name="iScale"></param>
        /// <param name="oValue"></param>
        /// <param name="eDirection"></param>
        public COracleParameter(string sParameterName, EDataType eDataType, int iSize, byte iPrecision, byte iScale, object oValue, EParamDirection eDirection)
        {
            // The caller's precision and scale are kept; a precision of 0 (not given) takes both
            // from the per-type defaults, as does the size.
            byte iDefPrecision, iDefScale;
            GetColumnParameters(eDataType, iSize, out iDefPrecision, out iDefScale, out iSize);

            paramName = GetCleanParameterName(sParameterName);
            dataType = eDataType;
            dbDataType = getOracleDataType(eDataType);
            size = iSize;
            this.precision = iPrecision == 0 ? iDefPrecision : iPrecision;
            this.scale = iPrecision == 0 ? iDefScale : iScale;
            paramValue = oValue;
            direction = (ParameterDirection)eDirection;
        }

        public COracleParameter(string sParameterName, EDataType eDataType, int iSize, byte iPrecision, byte iScale, object oValue,
                            EParamDirection eDirection, string sSourceColumn, bool bUseCurrentSourceColumnValue)
        {
            byte iDefPrecision, iDefScale;
            GetColumnParameters(eDataType, iSize, out iDefPrecision, out iDefScale, out iSize);

            paramName = GetCleanParameterName(sParameterName);
            dataType = eDataType;
            dbDataType = getOracleDataType(eDataType);
            size = iSize;
            this.precision = iPrecision == 0 ? iDefPrecision : iPrecision;
            this.scale = iPrecision == 0 ? iDefScale : iScale;
            paramValue = oValue;
            direction = (ParameterDirection)eDirection;

            this.sourceColumn = sSourceColumn;
            this.useCurrentSourceColumnValue = bUseCurrentSourceColumnValue;
        }

        #region Custom properties and private methods

        private static string GetCleanParameterName(string sParamName)
        {
            // Only one leading "@" is removed; null input throws.
            if (sParamName.StartsWith("@"))
                return sParamName.Substring(1);

            return sParamName;
        }

        private static OracleDbType getOracleDataType(EDataType eDataType)
        {
            // Any EDataType not listed in the switch falls back to Int32.
            OracleDbType oOracleDataType = OracleDbType.Int32;

            switch (eDataType)
            {
                case EDataType.BigInt:
                    oOracleDataType = OracleDbType.Int64;
                    break;
                case EDataType.Int:
                    oOracleDataType = OracleDbType.Int32;
                    break;
                case EDataType.Float:
                    oOracleDataType = OracleDbType.Double;
                    break;
                case EDataType.SmallInt:
                    oOracleDataType = OracleDbType.Int16;
                    break;
                case EDataType.Boolean:
                    oOracleDataType = OracleDbType.Int16;
                    break;
                case EDataType.Money:
                    oOracleDataType = OracleDbType.Decimal;
                    break;
                case EDataType.Decimal:
                    oOracleDataType = OracleDbType.Decimal;
                    break;
                case EDataType.Numeric:
                    oOracleDataType = OracleDbType.Double;
                    break;
                case EDataType.Real:
                    oOracleDataType = OracleDbType.Double;
                    break;
                case EDataType.DateTime:
                    oOracleDataType = OracleDbType.Date;
                    break;
                case EDataType.SmallDateTime:
                    oOracleDataType = OracleDbType.Date;
                    break;
                case EDataType.Char:
                    oOracleDataType = OracleDbType.Char;
                    break;
                case EDataType.VarChar:
                    oOracleDataType = OracleDbType.Varchar2;
                    break;
                case EDataType.Text:
                    oOracleDataType = OracleDbType.Clob;
                    break;
                case EDataType.Binary:
                    oOracleDataType = OracleDbType.Raw;
                    break;
                case EDataType.VarBinary:
                    oOracleDataType = OracleDbType.Raw;
                    break;
                case EDataType.Image:
                    oOracleDataType = OracleDbType.Blob;
                    break;
                case EDataType.Guid:
                    oOracleDataType = OracleDbType.Char;
                    break;
                case EDataType.NChar:
                    oOracleDataType = OracleDbType.NChar;
                    break;
                case EDataType.NVarChar:
                    oOracleDataType = OracleDbType.NVarchar2;
                    break;
                case EDataType.NText:
                    oOracleDataType = OracleDbType.NClob;
                    break;
                case EDataType.OracleNumber:
                    oOracleDataType = OracleDbType.Decimal;
                    break;
            }

            return oOracleDataType;
        }

        /// <summary>
        /// Gets the Column Parameters of a datatype.
        /// </summary>
        /// <param name="eType"></param>
        /// <param name="iCurSize"></param>
        /// <param name="precision"></param>
        /// <param name="scale"></param>
        /// <param name="size"></param>
        private static void GetColumnParameters(EDataType eType, int iCurSize, out Byte precision, out Byte scale, out int size)
        {
            /*
            Precision and scale for oracle data types varies on each one.
            */
            precision = 0;
            scale = 0;
            size = iCurSize;

            switch (eType)
            {
                case EDataType.BigInt:
                    precision = 19;
                    scale = 0;
                    break;
                case EDataType.Boolean:
                    precision = 1;
                    scale = 0;
                    break;
                case EDataType.Money:
                    precision = 18;
                    scale = 4;
                    break;
                case EDataType.Int:
                    precision = 10;
                    scale = 0;
                    break;
                case EDataType.Numeric:
                    precision = 19;
                    scale = 4;
                    break;
                case EDataType.Decimal:
                    precision = 17;
                    scale = 4;
                    break;
                case EDataType.Float:
                    precision = 6;
                    scale = 4;
                    break;
                case EDataType.SmallInt:
                    precision = 3;
                    scale = 0;
                    break;
                case EDataType.Guid:
                    // 36 characters holds a Guid in its hyphenated text form, which is stored as
                    // Char.
                    size = 36;
                    break;
                case EDataType.OracleNumber:
                    precision = 38;
                    break;
            };
        }

        #endregion

        #region IParameter Members

        /// <summary>
        /// Gets or sets the parameter 
        /// </summary>
        /// <returns>The Name of the parameter</returns>
        public string ParameterName
        {
            get { return paramName; }
            set { paramName = value; }
        }

        /// <summary>
        /// Gets or sets the Generic Value of the Data Base type
        /// </summary>
        public EDataType Type
        {
            get { return dataType; }
            set
            {
                dataType = value;
                // Setting the type also refreshes the Oracle type, but precision, scale and size
                // keep their earlier values.
                dbDataType = getOracleDataType(dataType);
            }
        }

        /// <summary>
        /// Gets or sets the size of the parameter 
        /// </summary>
        /// <returns>the size of the column</returns>
        public int Size
        {
            get { return size; }
            set { size = value; }
        }

        /// <summary>
        /// Gets or sets the precision for the parameter 
        /// </summary>
        /// <returns>the precision of the column</returns>
        public Byte Precision
        {
            get { return this.precision; }
            set { this.precision = value; }
        }

        /// <summary>
        /// Gets or sets the scale for the parameter 
        /// </summary>
        /// <returns>the scale of the column</returns>
        public Byte Scale
        {
            get { return this.scale; }
            set { this.scale = value; }
        }

        /// <summary>
        /// Gets or sets the Value of the parameter
        /// </summary>
        /// <returns>The Value of the parameter</returns>
        public object Value
        {
            get { return paramValue; }
            set { paramValue = value; }
        }

        /// <summary>
        /// Gets or sets the parameter direction
        /// </summary>
        /// <returns>The direction of the parameter</returns>
        public EParamDirection Direction
        {
            get { return (EParamDirection)direction; }
            set { direction = (ParameterDirection)value; }
        }

        /// <summary>
        /// Gets or sets the SourceColumn
        /// </summary>
        /// <value>The source column.</value>
        public string SourceColumn
        {
            get { return sourceColumn; }
            set { sourceColumn = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [use current source column value].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [use current source column value]; otherwise, <c>false</c>.
        /// </value>
        public bool UseCurrentSourceColumnValue
        {
            get { return useCurrentSourceColumnValue; }
            set { useCurrentSourceColumnValue = value; }
        }

        #endregion

        /// <summary>
        /// Gets the data type.
        /// </summary>
        /// <value>The data type.</value>
        public OracleDbType DataType
        {
            get { return dbDataType; }
        }
    }
}
