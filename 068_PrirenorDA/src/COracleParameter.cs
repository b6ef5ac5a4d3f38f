using System;
using System.Data;
using Prirenor.DA.Defs;
using Oracle.DataAccess.Client;

namespace Prirenor.DA
{
    /// <summary>
    /// This class implements the generic parameter interface IParameter for Oracle
    /// </summary>
    public class COracleParameter : IParameter
    {
        /// <summary>
        /// Initializes a new parameter instance
        /// </summary>
        /// <param name="sParameterName">Parameter name</param>
        /// <param name="eDataType">Parameter type</param>
        /// <param name="iSize">Parameter size</param>
        /// <param name="oValue">Parameter value</param>
        public COracleParameter(string sParameterName, EDataType eDataType, int iSize, object oValue)
        {
            byte iPrecision, iScale;
            // Standard sizes for each type come first: precision and scale are taken from the
            // type, and size is kept unless the type is Guid, which forces 36.
            GetColumnParameters(eDataType, iSize, out iPrecision, out iScale, out iSize);

            // A leading "@" is removed, because ODP.NET binds parameters by a name that carries no
            // such prefix.
            paramName = GetCleanParameterName(sParameterName);
            dataType = eDataType;
            dbDataType = getOracleDataType(eDataType);
            size = iSize;
            precision = iPrecision;
            scale = iScale;
            paramValue = oValue;
            direction = ParameterDirection.Input;
        }

        /// <summary>
        /// Initializes a new parameter instance
        /// </summary>
        /// <param name="sParameterName">Parameter name</param>
        /// <param name="eDataType">Parameter type</param>
        /// <param name="iSize">Parameter size</param>
        /// <param name="oValue">Parameter value</param>
        /// <param name="eDirection">Parameter direction</param>
        public COracleParameter(string sParameterName, EDataType eDataType, int iSize, object oValue, EParamDirection eDirection)
        {
            byte iPrecision, iScale;
            GetColumnParameters(eDataType, iSize, out iPrecision, out iScale, out iSize);

            paramName = GetCleanParameterName(sParameterName);
            dataType = eDataType;
            dbDataType = getOracleDataType(eDataType);
            size = iSize;
            precision = iPrecision;
            scale = iScale;
            paramValue = oValue;
            // The cast to ParameterDirection relies on EParamDirection values matching the ADO.NET
            // enum numbers.
            direction = (ParameterDirection)eDirection;
        }

        public COracleParameter(string sParameterName, EDataType eDataType, int iSize, byte iPrecision, byte iScale, object oValue, EParamDirection eDirection)
        {

            // The precision and scale passed in are kept; a precision of 0 (not given, as
            // GlobalDataAdapter passes) takes both from the type defaults, as does the size.
            byte iDefPrecision, iDefScale;
            GetColumnParameters(eDataType, iSize, out iDefPrecision, out iDefScale, out iSize);

            paramName = GetCleanParameterName(sParameterName);
            dataType = eDataType;
            dbDataType = getOracleDataType(eDataType);
            size = iSize;
            precision = iPrecision == 0 ? iDefPrecision : iPrecision;
            scale = iPrecision == 0 ? iDefScale : iScale;
            paramValue = oValue;
            direction = (ParameterDirection)eDirection;
        }

        public COracleParameter(string sParameterName, EDataType eDataType, int iSize, byte iPrecision, byte iScale, object oValue, EParamDirection eDirection, string sSourceColumn, bool bUseCurrentSourceColumnValue)
        {
            // As in the overload above, explicit precision and scale are kept.
            byte iDefPrecision, iDefScale;
            GetColumnParameters(eDataType, iSize, out iDefPrecision, out iDefScale, out iSize);

            paramName = GetCleanParameterName(sParameterName);
            dataType = eDataType;
            dbDataType = getOracleDataType(eDataType);
            size = iSize;
            precision = iPrecision == 0 ? iDefPrecision : iPrecision;
            scale = iPrecision == 0 ? iDefScale : iScale;
            paramValue = oValue;
            direction = (ParameterDirection)eDirection;

            sourceColumn = sSourceColumn;
            useCurrentSourceColumnValue = bUseCurrentSourceColumnValue;
        }

        /// <summary>
        /// Gets or sets the parameter name
        /// </summary>
        public string ParameterName
        {
            get { return paramName; }
            set { paramName = value; }
        }

        /// <summary>
        /// Gets or sets the parameter type
        /// </summary>
        public EDataType Type
        {
            get { return dataType; }
            set
            {
                dataType = value;
                // The Oracle type is kept in step with the generic type; setting DataType on its
                // own does not change this one.
                dbDataType = getOracleDataType(dataType);
            }
        }

        /// <summary>
        /// Gets or sets the parameter size
        /// </summary>
        public int Size
        {
            get { return size; }
            set { size = value; }
        }

        /// <summary>
        /// Gets or sets the parameter precision. Only numerics
        /// </summary>
        public byte Precision
        {
            get { return precision; }
            set { precision = value; }
        }

        /// <summary>
        /// Gets or sets the parameter scale. Only numerics
        /// </summary>
        public byte Scale
        {
            get { return scale; }
            set { scale = value; }
        }

        /// <summary>
        /// Gets or sets the parameter value
        /// </summary>
        public object Value
        {
            get { return paramValue; }
            set { paramValue = value; }
        }

        /// <summary>
        /// Gets or sets the parameter direction
        /// </summary>
        public EParamDirection Direction
        {
            get { return (EParamDirection)direction; }
            set { direction = (ParameterDirection)value; }
        }

        /// <summary>
        /// Gets or sets the parameter source column
        /// </summary>
        public string SourceColumn
        {
            get { return sourceColumn; }
            set { sourceColumn = value; }
        }

        /// <summary>
        /// Gets or sets the parameter use current source
        /// </summary>
        public bool UseCurrentSourceColumnValue
        {
            get { return useCurrentSourceColumnValue; }
            set { useCurrentSourceColumnValue = value; }
        }

        #region Private Members

        /// <summary>
        /// Parameter type: Genertic Prirenor type
        /// </summary>
        private EDataType dataType;

        /// <summary>
        /// Parameter type: Oracle type
        /// </summary>
        private OracleDbType dbDataType;

        /// <summary>
        /// Parameter direction
        /// </summary>
        private ParameterDirection direction;

        /// <summary>
        /// Parameter name
        /// </summary>
        private string paramName;

        /// <summary>
        /// Parameter size, for text types
        /// </summary>
        private int size;

        /// <summary>
        /// Parameter precision, for numeric types
        /// </summary>
        private byte precision;

        /// <summary>
        /// Parameter scale, for numeric types
        /// </summary>
        private byte scale;

        /// <summary>
        /// Parameter real value
        /// </summary>
        private object paramValue;

        /// <summary>
        /// Parameter source column
        /// </summary>
        private string sourceColumn;

        /// <summary>
        /// Indicates if the parameter must use the current source column value
        /// </summary>
        private bool useCurrentSourceColumnValue;

        #endregion Private Members

        /// <summary>
        /// Gets data type
        /// </summary>
        public OracleDbType DataType
        {
            get { return dbDataType; }
            // Only subclasses may set this, as the REF CURSOR parameter does, with a type that no
            // EDataType maps to.
            protected set { dbDataType = value; }
        }

        /// <summary>
        ///  Gets or sets the data type name
        /// </summary>
        public string TypeName { get; set; }

        /// <summary>
        /// Parameter Name
        /// </summary>
        /// <param name="sParamName"></param>
        /// <returns></returns>
        private static string GetCleanParameterName(string sParamName)
        {
            // Throws if the name is null; only a single leading "@" is removed.
            if (sParamName.StartsWith("@"))
                return sParamName.Substring(1);
            else
                return sParamName;
        }

        /// <summary>
        /// Gets the database column type for the specified generic type
        /// </summary>
        /// <param name="eDataType">desired data type, in general prirenor type</param>
        /// <returns>OracleDbType with the desired database column type</returns>
        private static OracleDbType getOracleDataType(EDataType eDataType)
        {
            // Any type that has no case below, None among them, ends up as Int32.
            OracleDbType dbDataType = OracleDbType.Int32;
            switch (eDataType)
            {
                case EDataType.BigInt:
                    dbDataType = OracleDbType.Int64;
                    break;
                case EDataType.Int:
                    dbDataType = OracleDbType.Int32;
                    break;
                case EDataType.SmallInt:
                    dbDataType = OracleDbType.Int16;
                    break;
                case EDataType.TinyInt:
                    // Byte and Boolean are both bound as Int16 because the database has no
                    // narrower integer type.
                    dbDataType = OracleDbType.Int16;
                    break;
                case EDataType.Boolean:
                    dbDataType = OracleDbType.Int16;
                    break;
                case EDataType.Decimal:
                    dbDataType = OracleDbType.Decimal;
                    break;
                case EDataType.Money:
                    // Currency is bound as Decimal, matching the scale of 4 from GetColumnParameters.
                    dbDataType = OracleDbType.Decimal;
                    break;
                case EDataType.Numeric:
                    dbDataType = OracleDbType.Double;
                    break;
                case EDataType.Float:
                    dbDataType = OracleDbType.Double;
                    break;
                case EDataType.Real:
                    dbDataType = OracleDbType.Double;
                    break;
                case EDataType.DateTime:
                    dbDataType = OracleDbType.Date;
                    break;
                case EDataType.SmallDateTime:
                    dbDataType = OracleDbType.Date;
                    break;
                case EDataType.Char:
                    dbDataType = OracleDbType.Char;
                    break;
                case EDataType.VarChar:
                    dbDataType = OracleDbType.Varchar2;
                    break;
                case EDataType.Text:
                    dbDataType = OracleDbType.Clob;
                    break;
                case EDataType.Binary:
                    dbDataType = OracleDbType.Raw;
                    break;
                case EDataType.VarBinary:
                    dbDataType = OracleDbType.Raw;
                    break;
                case EDataType.Image:
                    dbDataType = OracleDbType.Blob;
                    break;
                case EDataType.Guid:
                    // A Guid is bound as fixed-length text; GetColumnParameters sets its size to
                    // 36 characters.
                    dbDataType = OracleDbType.Char;
                    break;
                case EDataType.NChar:
                    dbDataType = OracleDbType.NChar;
                    break;
                case EDataType.NVarChar:
                    dbDataType = OracleDbType.NVarchar2;
                    break;
                case EDataType.NText:
                    dbDataType = OracleDbType.NClob;
                    break;
                case EDataType.OracleNumber:
                    dbDataType = OracleDbType.Decimal;
                    break;
                case EDataType.Table:
                    dbDataType = OracleDbType.Array;
                    break;
            }

            return dbDataType;
        }

        /// <summary>
        /// Senses for the parameters of a fundamental type, as stablished in EdataType
        /// </summary>
        /// <param name="eType">Type of the parameter to be queried</param>
        /// <param name="precision">(OUT)Precision for numeric fundamental types</param>
        /// <param name="scale">(OUT)Scale for numeric types</param>
        /// <param name="size">(OUT)For alphanumeric fundamentals</param>
        private static void GetColumnParameters(EDataType eType, int iCurSize, out byte precision, out byte scale, out int size)
        {
            precision = 0;
            scale = 0;
            // The incoming size is kept unless a case below replaces it, and types with no case
            // get a precision and scale of 0.
            size = iCurSize;

            switch (eType)
            {
                case EDataType.BigInt:
                    precision = 19;
                    scale = 0;
                    break;
                // Boolean is given precision 1, so it holds a single digit, 0 or 1.
                case EDataType.Boolean:	//Bit represents True/False but can also be an 8-bit integer
                    precision = 1;
                    scale = 0;
                    break;
                case EDataType.Decimal:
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
                case EDataType.Money:
                    precision = 17;
                    scale = 4;
                    break;
                case EDataType.SmallInt:
                    precision = 6;
                    // Int16 is given scale 4 even though it is an integer type.
                    scale = 4;
                    break;
                case EDataType.TinyInt:
                    precision = 3;
                    scale = 0;
                    break;
                case EDataType.Guid:
                    size = 36;
                    break;
                case EDataType.OracleNumber:
                    // Number leaves its scale at 0 and sets only the precision, 38 digits.
                    precision = 38;
                    break;
            }
        }
    }

    /// <summary>
    /// This class implements the generic parameter interface IParameter for Oracle specific for 
    /// REF CURSOR output types that can be returned by stored procedures
    /// </summary>
    class COracleRefCursorParameter : COracleParameter, IParameter
    {
        /// <summary>
        /// The base class maps EDataType.None to Int32, so the type is replaced with RefCursor
        /// after construction.
        /// </summary>
        internal COracleRefCursorParameter(string sParameterName, EParamDirection eDirection)
            : base(sParameterName, EDataType.None, 0, null, eDirection)
        {
            // Set the specific data type for Oracle
            DataType = OracleDbType.RefCursor;
        }
    }
}
