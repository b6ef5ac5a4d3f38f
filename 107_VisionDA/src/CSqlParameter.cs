using Vision.Defs;

namespace Vision.DA
{
    /// <summary>
    /// Clase para manejo de parametros de comandos de bases de datos SQL
    /// </summary>
    public class CSqlParameter : IParameter
    {
        private EDataType dataType;
        private System.Data.SqlDbType dbDataType;
        private System.Data.ParameterDirection direction;
        private string paramName;
        private int size;
        private byte precision;
        private byte scale;
        private object paramValue;
        private string sourceColumn;
        bool useCurrentSourceColumnValue;
        private string originalParamName;

        /// <summary>
        /// Genera una nueva instancia de la clase CSqlParameter
        /// </summary>
        /// <param name="sParameterName">Nombre del parametro de la sentencia SQL</param>
        /// <param name="eDataType">Tipo del parámetro</param>
        /// <param name="iSize">Tamaño del parámetro</param>
        /// <param name="oValue">Valor del parámetro</param>
        public CSqlParameter(string sParameterName, EDataType eDataType, int iSize, object oValue)
        {
            // Assigning through the property rather than the field ensures the name gets its @
            // prefix and keeps the original spelling.
            this.ParameterName = sParameterName;
            this.dataType = eDataType;
            // The SQL type is derived here and again in the Type setter, so the two always agree.
            this.dbDataType = CSqlParameter.getSqlDataType(eDataType);
            this.size = iSize;
            this.paramValue = oValue;
            this.direction = System.Data.ParameterDirection.Input;
        }

        /// <summary>
        /// Genera una nueva instancia de la clase CSqlParameter
        /// </summary>
        /// <param name="sParameterName">Nombre del parametro de la sentencia SQL</param>
        /// <param name="eDataType">Tipo del parámetro</param>
        /// <param name="iSize">Tamaño del parámetro</param>
        /// <param name="oValue">Valor del parámetro</param>
        /// <param name="eDirection">Dirección del parámetro</param>
        public CSqlParameter(string sParameterName, EDataType eDataType, int iSize, object oValue, EParamDirection eDirection)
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
        /// Inicializa una nueva instancia de CSqlParameter
        /// </summary>
        /// <param name="sParameterName">Nombre del parametro de la sentencia SQL</param>
        /// <param name="eDataType">Tipo del parámetro</param>
        /// <param name="iSize">Tamaño del parámetro</param>
        /// <param name="iPrecision">Precisión del parámetro</param>
        /// <param name="iScale">Escala de la precisión del parámetro</param>
        /// <param name="oValue">Valor del parámetro</param>
        /// <param name="eDirection">Dirección del parámetro</param>
        public CSqlParameter(string sParameterName, EDataType eDataType, int iSize, byte iPrecision, byte iScale, object oValue, EParamDirection eDirection)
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
        /// Inicializa una nueva instancia de CSqlParameter
        /// </summary>
        /// <param name="sParameterName">Nombre del parametro de la sentencia SQL</param>
        /// <param name="eDataType">Tipo del parámetro</param>
        /// <param name="iSize">Tamaño del parámetro</param>
        /// <param name="iPrecision">Precisión del parámetro</param>
        /// <param name="iScale">Escala de la precisión del parámetro</param>
        /// <param name="oValue">Valor del parámetro</param>
        /// <param name="eDirection">Dirección del parámetro</param>
        /// <param name="sSourceColumn">Columna origen del parámetro</param>
        /// <param name="bUseCurrentSourceColumnValue">Indica si se debe tomar la columna original del parámetro</param>
        public CSqlParameter(string sParameterName, EDataType eDataType, int iSize, byte iPrecision, byte iScale, object oValue, EParamDirection eDirection, string sSourceColumn, bool bUseCurrentSourceColumnValue)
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


        /// <summary>
        /// Obtiene o establece el nombre de parámetro del comando SQL
        /// </summary>
        public string ParameterName
        {
            get
            {
                return paramName;
            }
            set
            {
                // A null name throws on Replace.
                string sValue = value;
                // The name is stored as given, with no prefix, so that callers can still match it
                // against their own keys.
                this.originalParamName = value;

                // Every "@" is removed before a single one is added at the front. For example,
                // "id", "@id" and "@@id" all become "@id", and "a@b" becomes "@ab".
                this.paramName = "@" + sValue.Replace("@", string.Empty);
            }
        }


        /// <summary>
        /// Obtiene el nombre original del parámetro, tal como fue asignado
        /// </summary>
        public string OriginalName
        {
            get
            {
                return this.originalParamName;
            }
        }


        /// <summary>
        /// Obtiene o establece el tipo del parámetro del comando SQL
        /// </summary>
        public EDataType Type
        {
            get
            {
                return this.dataType;
            }
            set
            {
                this.dataType = value;
                // Setting Type also updates DataType, which has no setter of its own.
                this.dbDataType = CSqlParameter.getSqlDataType(dataType);
            }
        }

        /// <summary>
        /// Obtiene o establece el tamaño del parámetro del comando SQL
        /// </summary>
        public int Size
        {
            get
            {
                return this.size;
            }
            set
            {
                this.size = value;
            }
        }

        /// <summary>
        /// Obtiene o establece la precisión del parámetro del comando SQL
        /// </summary>
        public byte Precision
        {
            get
            {
                return this.precision;
            }
            set
            {
                this.precision = value;
            }
        }

        /// <summary>
        /// Obtiene o establece la escala de la precisión del parámetro del comando SQL
        /// </summary>
        public byte Scale
        {
            get
            {
                return this.scale;
            }
            set
            {
                this.scale = value;
            }
        }

        /// <summary>
        /// Obtiene o establece el valor del parámetro del comando SQL
        /// </summary>
        public object Value
        {
            get
            {
                return this.paramValue;
            }
            set
            {
                this.paramValue = value;
            }
        }

        /// <summary>
        /// Obtiene o establece la dirección del parámetro del comando SQL
        /// </summary>
        public EParamDirection Direction
        {
            get
            {
                return (EParamDirection)direction;
            }
            set
            {
                this.direction = (System.Data.ParameterDirection)value;
            }
        }

        /// <summary>
        /// Obtiene o establece el nombre físico de la columna origen del parámetro del comando SQL
        /// </summary>
        public string SourceColumn
        {
            get
            {
                return this.sourceColumn;
            }
            set
            {
                this.sourceColumn = value;
            }
        }

        /// <summary>
        /// Obtiene o establece el valor que indica si se debe tomar la columna origen del parámetro del comando SQL
        /// </summary>
        public bool UseCurrentSourceColumnValue
        {
            get
            {
                return this.useCurrentSourceColumnValue;
            }
            set
            {
                this.useCurrentSourceColumnValue = value;
            }
        }

        /// <summary>
        /// Obtiene el tipo de datos del parámetro del comando SQL en términos de System.Data.SqlDbType
        /// </summary>
        public System.Data.SqlDbType DataType
        {
            get
            {
                return this.dbDataType;
            }
        }

        /// <summary>
        /// Obtiene el tipo entero propio de PrireNor en términos de System.Data.SqlDbType
        /// </summary>
        /// <param name="eDataType">Tipo de dato</param>
        /// <returns>Will return a SQL Data Type</returns>
        private static System.Data.SqlDbType getSqlDataType(EDataType eDataType)
        {
            // Any EDataType not listed below falls back to Int without raising an error.
            System.Data.SqlDbType returnValue = System.Data.SqlDbType.Int;
            switch (eDataType)
            {
                case EDataType.BigInt:
                    returnValue = System.Data.SqlDbType.BigInt;
                    break;
                case EDataType.Int:
                    returnValue = System.Data.SqlDbType.Int;
                    break;
                case EDataType.SmallInt:
                    returnValue = System.Data.SqlDbType.SmallInt;
                    break;
                case EDataType.TinyInt:
                    returnValue = System.Data.SqlDbType.TinyInt;
                    break;
                case EDataType.Boolean:
                    returnValue = System.Data.SqlDbType.Bit;
                    break;
                case EDataType.Decimal:
                    returnValue = System.Data.SqlDbType.Decimal;
                    break;
                case EDataType.Real:
                    // Real (the old Double) maps to FLOAT, and Float maps to REAL, the single-precision type.
                    returnValue = System.Data.SqlDbType.Float;
                    break;
                case EDataType.Money:
                    returnValue = System.Data.SqlDbType.Money;
                    break;
                case EDataType.Numeric:
                    // Numeric maps to DECIMAL, so values are sent as exact decimals.
                    returnValue = System.Data.SqlDbType.Decimal;
                    break;
                case EDataType.Float:
                    returnValue = System.Data.SqlDbType.Real;
                    break;
                case EDataType.DateTime:
                    returnValue = System.Data.SqlDbType.DateTime;
                    break;
                case EDataType.SmallDateTime:
                    returnValue = System.Data.SqlDbType.SmallDateTime;
                    break;
                case EDataType.Char:
                    returnValue = System.Data.SqlDbType.Char;
                    break;
                case EDataType.VarChar:
                    returnValue = System.Data.SqlDbType.VarChar;
                    break;
                case EDataType.Text:
                    returnValue = System.Data.SqlDbType.Text;
                    break;
                case EDataType.Binary:
                    returnValue = System.Data.SqlDbType.Binary;
                    break;
                case EDataType.VarBinary:
                    returnValue = System.Data.SqlDbType.VarBinary;
                    break;
                case EDataType.Image:
                    returnValue = System.Data.SqlDbType.Image;
                    break;
                case EDataType.Guid:
                    returnValue = System.Data.SqlDbType.UniqueIdentifier;
                    break;
                case EDataType.NChar:
                    returnValue = System.Data.SqlDbType.NChar;
                    break;
                case EDataType.NVarChar:
                    returnValue = System.Data.SqlDbType.NVarChar;
                    break;
                case EDataType.NText:
                    returnValue = System.Data.SqlDbType.NText;
                    break;
            }


            return returnValue;
        }
    }
}
