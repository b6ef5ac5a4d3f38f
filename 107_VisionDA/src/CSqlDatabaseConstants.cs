using Vision.DA.Exceptions;

namespace Vision.DA
{
    /// <summary>
    /// Clase que maneja las constantes para variaciones de sintaxis en los DBMS sobre bases de datos SQL
    /// </summary>
    public class CSqlDatabaseConstants : IDatabaseConstants
    {
 
        #region singleton
        /// <summary>
        /// The instance is created once when the type is initialized and shared by every caller, so
        /// none of its fields may hold per-call state.
        /// </summary>
        static CSqlDatabaseConstants m_oSqlInstance = new CSqlDatabaseConstants();

        public static CSqlDatabaseConstants Instance
        {
            get { return CSqlDatabaseConstants.m_oSqlInstance; }
        }
        #endregion

        /// <summary>
        /// Obtiene el valor por defecto de la escala para los campos de datos decimales
        /// </summary>
        private readonly byte m_iDecimalDefaultScale;

        /// <summary>
        /// Obtiene el valor por defecto de la escala para los campos de datos numericos
        /// </summary>
        private readonly byte m_iNumericDefaultScale;

        /// <summary>
        /// Sentencia SQL para indicar una autonumérica.
        /// </summary>
        private readonly string m_sIdentityTypeModifier = "IDENTITY(1,1)"; 

        /// <summary>
        /// Sentencia SQL que permite desactivar la verificacion de identitys en una tabla
        /// </summary>
        private readonly string m_sSetIdentiyInsertOn = "SET IDENTITY_INSERT {0} ON";  

        /// <summary>
        /// Sentencia SQL que permite activar la verificacion de identitys en una tabla
        /// </summary>
        private readonly string m_sSetIdentiyInsertOff = "SET IDENTITY_INSERT {0} OFF";

        /// <summary>
        /// Sentencia SQL para realizar asginacion de valores a una variable (en SQL es {1})
        /// </summary>
        private readonly string m_sAssignTemplate = "SET {0} = {1} ";

        /// <summary>
        /// Gets a string containing the default connection string for SQL databases
        /// </summary>
        protected string m_sDefaultConnString = "Persist Security Info=True;User ID={2};Password={3};Data Source={0};Initial Catalog={1};";
        ///** Sentencia para abrir un bloque */
        private readonly string m_sBeginStatementBlock = string.Empty;
        ///** Sentencia para cerrar un bloque */
        private readonly string m_sEndStatementBlock = string.Empty;
        ///** Sentencia para ejecutar un SP */
        private readonly string m_sExecSPStatement = "EXEC ";
        ///** Caracter para abrir parametros del SP */
        private readonly string m_sBeginSPParams = string.Empty;
        ///** Caracter para cerrar parametros del SP */
        private readonly string m_sEndSPParams = string.Empty;
        ///** Indica si las plantillas de comandos por defecto deben incluir los valores por defecto encerrados en parentesis */
        private readonly bool m_bDefaultValuesEnclosed = true;
        ///** Sintaxis para concatenar */
        private readonly string m_sConcatSymbol = "+";
        ///** Indica si la sentencia SELECT para consultar la secuencia despues de un incremento está habilitada en el proveedor */
        private readonly bool m_bEnabledSelectAfterChange = true;
        ///** String que representa vacio */
        private readonly string m_sEmptyString = string.Empty;
        /// Plantilla de comando de consultas sin tablas, se asume que se utilizará el resultado de SELECT
        private readonly string m_sConstantQueryTemplate = "SELECT {0}";


        /// Longitud máxima de cualquier helper del  proveedor.
        private readonly int m_iMaxDbIdLength = 128;

        /// Nombre con el que se conoce un objeto de un esquema en esta base de datos
        /// Caracteres de inicio y fin para documentar ids complejos. null si el proveedor
        /// no lo soporta explícitamente
        private readonly string m_sQuotedNameOpenChar = "[";

        /// Nombre con el que se conoce un objeto de un esquema en esta base de datos
        /// Caracteres de inicio y fin para documentar ids complejos. null si el proveedor
        /// no lo soporta explícitamente
        private readonly string m_sQuotedNameCloseChar = "]";

        /// Valor por defecto para la precisión de los campos decimales
        private readonly byte m_iDecimalDefaultPrecision = 18;

        /// Obtiene el valor por defecto de la precisión para los campos de datos numericos
        private readonly byte m_iNumericDefaultPrecision = 18;

        /// <summary>
        /// Sentencia para eliminar una tabla de memoria del RDMBS, null si no aplica 
        /// </summary>
        private readonly string m_sKeywordStorageTable = string.Empty;

        /// <summary>
        /// Sentencia para eliminar un indice de memoria del RDMBS, null si no aplica 
        /// </summary>
        private readonly string m_sKeywordStorageIndex = string.Empty;

        /// <summary>
        /// Obtiene la sentencia para documentar ordenamientos de campos en selects
        /// </summary>
        private readonly string m_sOrderByStringTemplate = "{0}";

        /// <summary>
        /// Obtiene el valor máximo de bytes soportados por un tipo VarChar en el proveedor
        /// </summary>
        /// Este valor puede diferir del mostrado en documentación ya que este
        /// es el máximo permitido para campos indexados
        private readonly int m_iVarcharMaxLength = 7800;

        /// <summary>
        /// Obtiene la definición del valor a grabar en un campo BLOB (image) vacío
        /// </summary>
        private readonly string m_sEmptyBlobValue = "0x";

        /// <summary>
        /// Obtiene el valor para aplicar a una sentencia SELECT en la ultima tabla para ignorar los bloqueos
        /// </summary>
        private readonly string m_sSelectWithNoLock = " WITH (NOLOCK) ";

        /// <summary>
        /// Obtiene el valor para aplicar a una sentencia UPDATE para requerir un bloqueo a nivel de registro
        /// </summary>
        private readonly string m_sUpdateWithRowLock = " WITH (ROWLOCK) ";

        /// <summary>
        /// Stays empty, so callers get an empty keyword and no drop syntax from this provider.
        /// </summary>
        private readonly string m_sKeywordDropPKIndex = string.Empty;

        /// <summary>
        /// This is the SQL Server LEN function; it does not count trailing spaces.
        /// </summary>
        private readonly string m_sStringLenghtFunction = "len";

        /// <summary>
        /// Sentencia para obtener la fecha del sistema
        /// </summary>
        private readonly string _currentDateFunction = "GETDATE()";

        /// <summary>
        ///Gets a string containing the integer data type name
        /// </summary>
        private readonly string _integerDataTypeName = "INT";

        /// <summary>
        /// Nombre físico de las funciones en base de datos
        /// </summary>  
        private readonly string m_sFunctionPrefix = "dbo.";
        #region Constructors
        /// <summary>
        /// The constructor is protected so only subclasses can build further instances; everyone
        /// else goes through Instance.
        /// </summary>
        protected CSqlDatabaseConstants()
        {
        }
        #endregion

        /// <summary>
        /// Sentencia SQL para indicar una autonumérica.
        /// </summary>
        public string IdentityTypeModifier
        {
            get { return this.m_sIdentityTypeModifier; }
        }

        /// <summary>
        /// Sentencia SQL que permite desactivar la verificacion de identitys en una tabla
        /// </summary>
        public string SetIdentiyInsertOn
        {
            get { return this.m_sSetIdentiyInsertOn; }
        }

        /// <summary>
        /// Sentencia SQL que permite activar la verificacion de identitys en una tabla
        /// </summary>
        public string SetIdentiyInsertOff
        {
            get { return this.m_sSetIdentiyInsertOff; }
        }

        /// <summary>
        /// Sentencia SQL para realizar asginacion de valores a una variable (en SQL es {1})
        /// </summary>
        public string AssignTemplate
        {
            get { return this.m_sAssignTemplate; }
        }

        /// <summary>
        /// Placeholders are {0} data source, {1} initial catalog, {2} user ID and {3} password, in
        /// that order, and they are filled with string.Format.
        /// </summary>
        public string DefaultConnString
        {
            get { return this.m_sDefaultConnString; }
        }

        /// <summary>
        /// Sentencia para abrir un bloque
        /// </summary>
        public string BeginStatementBlock
        {
            get { return this.m_sBeginStatementBlock; }
        }

        /// <summary>
        /// Sentencia para cerrar un bloque
        /// </summary>
        public string EndStatementBlock
        {
            get { return this.m_sEndStatementBlock; }
        }

        /// <summary>
        /// Sentencia para ejecutar un SP
        /// </summary>
        public string ExecSPStatement
        {
            get { return this.m_sExecSPStatement; }
        }

        /// <summary>
        /// Caracter para abrir parametros del SP
        /// </summary>
        public string BeginSPParams
        {
            get { return this.m_sBeginSPParams; }
        }

        /// <summary>
        /// Caracter para cerrar parametros del SP
        /// </summary>
        public string EndSPParams
        {
            get { return this.m_sEndSPParams; }
        }

        /// <summary>
        /// Indica si las plantillas de comandos por defecto deben incluir los valores por defecto encerrados en parentesis
        /// </summary>
        public bool DefaultValuesEnclosed
        {
            get { return this.m_bDefaultValuesEnclosed; }
        }

        /// <summary>
        /// Sintaxis para concatenar
        /// </summary>
        public string ConcatSymbol
        {
            get { return this.m_sConcatSymbol; }
        }

        /// <summary>
        /// Indica si la sentencia SELECT para consultar la secuencia despues de un incremento está habilitada en el proveedor
        /// </summary>
        public bool EnabledSelectAfterChange
        {
            get { return this.m_bEnabledSelectAfterChange; }
        }

        /// <summary>
        /// Indica si el proveedor almacena un campo con un marcador VACIO como NULL
        /// </summary>
        public bool EmptyStringIsNull
        {
            // Always false: an empty string is stored as an empty string and not turned into NULL.
            get { return false; }
        }

        /// <summary>
        /// String que representa vacio (null o string.empty)
        /// </summary>
        public string EmptyString
        {
            get { return this.m_sEmptyString; }
        }

        /// <summary>
        /// Plantilla de comando de consultas sin tablas, se asume que se utilizará el resultado de SELECT
        /// </summary>
        public string ConstantQueryTemplate
        {
            get { return this.m_sConstantQueryTemplate; }
        }

        /// <summary>
        /// Longitud máxima de cualquier helper del  proveedor.
        /// </summary>
        public int MaxDbIdLength
        {
            get { return this.m_iMaxDbIdLength; }
        }

        /// Nombre con el que se conoce un objeto de un esquema en esta base de datos
        /// Caracteres de inicio y fin para documentar ids complejos. null si el proveedor
        /// no lo soporta explícitamente
        public string QuotedNameOpenChar
        {
            get { return this.m_sQuotedNameOpenChar; }
        }

        /// Nombre con el que se conoce un objeto de un esquema en esta base de datos
        /// Caracteres de inicio y fin para documentar ids complejos. null si el proveedor
        /// no lo soporta explícitamente
        public string QuotedNameCloseChar
        {
            get { return this.m_sQuotedNameCloseChar; }
        }

        /// Valor por defecto para la precisión de los campos decimales
        public byte DecimalDefaultPrecision
        {
            get { return this.m_iDecimalDefaultPrecision; }
        }

        /// <summary>
        /// Obtiene el valor por defecto de la escala para los campos de datos decimales
        /// </summary>
        public byte DecimalDefaultScale
        {
            // No initializer sets this field, so it stays at the byte default of 0; the decimal
            // default is precision 18 with scale 0.
            get { return this.m_iDecimalDefaultScale; }
        }

        /// <summary>
        /// Obtiene el valor por defecto de la precisión para los campos de datos numericos
        /// </summary>
        public byte NumericDefaultPrecision
        {
            get { return this.m_iNumericDefaultPrecision; }
        }

        /// <summary>
        /// Obtiene el valor por defecto de la escala para los campos de datos numericos
        /// </summary>
        public byte NumericDefaultScale
        {
            // This is also never assigned and returns 0, which pairs with the numeric default
            // precision of 18.
            get { return this.m_iNumericDefaultScale; }
        }

        /// <summary>
        /// Always false for this provider, and the value is fixed rather than read from a field.
        /// </summary>
        public bool CaseSensitive
        {
            get { return false; }
        }

        /// <summary>
        /// Sentencia para eliminar una tabla de memoria del RDMBS, null si no aplica 
        /// </summary>
        public string KeywordStorageTable
        {
            get { return this.m_sKeywordStorageTable; }
        }

        /// <summary>
        /// Sentencia para eliminar un indice de memoria del RDMBS, null si no aplica 
        /// </summary>
        public string KeywordStorageIndex
        {
            get { return this.m_sKeywordStorageIndex; }
        }

        /// <summary>
        /// Obtiene la sentencia para documentar ordenamientos de campos en selects
        /// </summary>
        public string OrderByStringTemplate
        {
            get { return this.m_sOrderByStringTemplate; }
        }

        /// <summary>
        /// Obtiene el valor máximo de bytes soportados por un tipo VarChar en el proveedor
        /// </summary>
        /// Este valor puede diferir del mostrado en documentación ya que este
        /// es el máximo permitido para campos indexados
        public int VarcharMaxLength
        {
            get { return this.m_iVarcharMaxLength; }
        }

        /// <summary>
        /// Obtiene la definición del valor a grabar en un campo BLOB (image) vacío
        /// </summary>
        public string EmptyBlobValue
        {
            get { return this.m_sEmptyBlobValue; }
        }

        /// <summary>
        /// Obtiene el valor para aplicar a una sentencia SELECT en la ultima tabla para ignorar los bloqueos
        /// </summary>
        public string SelectWithNoLock
        {
            get { return this.m_sSelectWithNoLock; }
        }

        /// <summary>
        /// Obtiene el valor para aplicar a una sentencia UPDATE para requerir un bloqueo a nivel de registro
        /// </summary>
        public string UpdateWithRowLock
        {
            get { return this.m_sUpdateWithRowLock; }
        }

        /// <summary>
        /// Permite eliminar un indice de una llave primaria.
        /// </summary>
        public string KeywordDropPKIndex
        {
            get { return this.m_sKeywordDropPKIndex; }
        }

        /// <summary>
        /// Permite obtener la función que calcula la longitud de una cadena
        /// </summary>
        public string StringLenghtFunction
        {
            get { return this.m_sStringLenghtFunction; }
        }

        /// <summary>
        /// Sentencia para obtener la fecha del sistema
        /// </summary>
        public string CurrentDate
        {
            get { return this._currentDateFunction; }
        }

        /// <summary>
        /// Gets a string containing the integer data type name
        /// </summary>
        public string IntegerDataTypeName
        {
            get { return this._integerDataTypeName; }
        }

        /// <summary>
        /// Nombre físico de las funciones en base de datos
        /// </summary>
        /// <param name="oDBConf">Configuración de la base de datos</param>
        /// <returns>string</returns>
        public string GetFunctionPrefix(CConfiguration oDBConf)
        {
            // The configuration argument is ignored and the prefix is always "dbo.".
            return this.m_sFunctionPrefix;
        }

        /// <summary>
        /// Agrega la cláusula TOP a la sentencia SELECT
        /// </summary>
        /// <param name="sql">Sentencia SQL</param>
        /// <param name="top">Cantidad máxima de registros</param>
        /// <returns>string</returns>
        public string replaceTopSentence(string sql, int top)
        {
            //obtiene select
            int iPositionNoSpaceTop = sql.ToLower().IndexOf("select");

            System.Text.StringBuilder sbQueryTop = new System.Text.StringBuilder();
            string sActualQuery;

            // A match at index 0 and a missing match (-1) both fall to the else branch, which
            // simply drops the first six characters. A query that does not contain "select"
            // therefore loses its first six characters, and a query shorter than six characters
            // throws.
            if (iPositionNoSpaceTop > 0)
            {
                sbQueryTop.Append(sql.Substring(0, iPositionNoSpaceTop));
                // Six is the length of "select"; the remaining text keeps its leading space, so
                // the output has two spaces after the TOP count.
                sActualQuery = sql.Substring((6 + iPositionNoSpaceTop));
            }
            else
                sActualQuery = sql.Substring(6);

            // An existing TOP is removed, so "SELECT TOP 5 a" becomes "SELECT TOP n  a".
            string sRest = sActualQuery.TrimStart();
            if (sRest.Length > 3 && sRest.StartsWith("top", System.StringComparison.OrdinalIgnoreCase)
                && (char.IsWhiteSpace(sRest[3]) || sRest[3] == '('))
            {
                sRest = sRest.Substring(3).TrimStart();
                int iEnd = 0;
                if (sRest.StartsWith("("))
                    iEnd = sRest.IndexOf(')') + 1;
                else
                    while (iEnd < sRest.Length && char.IsDigit(sRest[iEnd])) iEnd++;
                sActualQuery = " " + sRest.Substring(iEnd).TrimStart();
            }

            sbQueryTop.AppendFormat("SELECT TOP {0} ", top);
            sbQueryTop.Append(sActualQuery);

            return sbQueryTop.ToString();
        }

        /// <summary>
        /// Método que se encarga de cuotar un identificador de objetos de base de datos para
        /// ser utilizado así en comandos SQL
        /// </summary>
        /// <param name="objectName">Nombre del objeto de base de datos</param>
        /// <returns>Cadena con el objeto cuotado</returns>
        public string QuoteDBObject(string objectName)
        {
            // A null name throws here. Only outer whitespace is trimmed, and a name that is
            // already bracketed gets wrapped a second time.
            string cleanName = objectName.Trim();

            return (this.QuotedNameOpenChar + cleanName + this.QuotedNameCloseChar);
        }

        /// <summary>
        /// Función util para mapear los campos o entidades que son palabras reservadas.
        /// </summary>
        /// <param name="objectName">Nombre del objeto de base a ser desentrecomillado</param>
        public string UnquoteDBObject(string objectName)
        {
            string cleanName = objectName.Trim();

            // Both SQL Server brackets and ANSI double quotes are removed, but only one layer and
            // only when the same style opens and closes the name. Mixed delimiters are returned
            // trimmed and otherwise unchanged.
            if (cleanName.StartsWith(this.QuotedNameOpenChar)
                && cleanName.EndsWith(this.QuotedNameCloseChar))
            {
                // The open and close delimiters are each one character long, which is why exactly
                // one character is cut from each end.
                return cleanName.Substring(1, cleanName.Length - 2);
            }
            else if (cleanName.StartsWith("\"")
                && cleanName.EndsWith("\""))
            {
                return cleanName.Substring(1, cleanName.Length - 2);
            }
            else
                return cleanName;
        }

        /// <summary>
        /// No diacritics handling is done for this provider; the text comes back as it was given.
        /// </summary>
        public string GetRemoveDiacriticsSignsSentence(string text)
        {
            return text;
        }

        /// <summary>
        /// The column alias is bracketed, but the table alias and column name are inserted exactly
        /// as given.
        /// </summary>
        public string GetCastingForBinaryColumnsOnSelectQueries(string tableAlias, string columnName, string columnAlias)
        {
            return string.Format("cast({0}.{1} as VARBINARY(MAX)) AS {2}{3}{4}", tableAlias, columnName, this.m_sQuotedNameOpenChar, columnAlias, this.m_sQuotedNameCloseChar);
        }

        public string GetCastingForNTextColumnsOnSelectQueries(string tableAlias, string columnName, string columnAlias)
        {
            return string.Format("cast({0}.{1} as NVARCHAR(MAX)) AS {2}{3}{4}", tableAlias, columnName, this.m_sQuotedNameOpenChar, columnAlias, this.m_sQuotedNameCloseChar);
        }
    }

}
