namespace Prirenor.DA
{
     /// <summary>
     /// Used to define common constants of SQL Server DBMS.
     /// <remarks>
     /// This class implements the Singleton pattern.
     /// </remarks>
     /// </summary>
    public class CSqlDatabaseConstants : IDatabaseConstants
    {
        /// <summary>
        /// Static instance of the class.
        /// </summary>
        private static CSqlDatabaseConstants m_oSqlInstance = new CSqlDatabaseConstants();

        /// <summary>
        /// DECIMAL Default Scale
        /// </summary>
        private readonly byte m_iDecimalDefaultScale = 0;

        #region Orignal code (and singleton instance property)

        /// <summary>
        /// Gets the Singleton instance of the CSqlDatabaseConstants class.
        /// </summary>
        public static CSqlDatabaseConstants Instance 
        {
            // The instance is created by the static field initializer, so every caller shares one
            // object and no lazy construction or locking is involved.
            get { return m_oSqlInstance;}
        }

        /// <summary>
        /// Protected CSqlDatabaseConstants constructor
        /// </summary>
        protected CSqlDatabaseConstants() { }

        #endregion

        /// <summary>
        /// Gets IDENTITY column definition.
        /// </summary>
        private readonly string m_sIdentityTypeModifier = "IDENTITY(1,1)";

        /// <summary>
        /// Gets SET IDENTITY_INSERT statement.
        /// </summary>
        private readonly string m_sSetIdentiyInsertOn = "SET IDENTITY_INSERT {0} ON";

        /// <summary>
        /// Gets SET IDENTITY_INSERT OFF statement.
        /// </summary>
        private readonly string m_sSetIdentiyInsertOff = "SET IDENTITY_INSERT {0} OFF";

        /// <summary>
        /// Gets the assigning template for command parameters 
        /// in functions or stored procedures. 
        /// </summary>
        private readonly string m_sAssignTemplate = "SET {0} = {1} ";

        /// <summary>
        /// Gets the default connection string template.
        /// </summary>
        protected string m_sDefaultConnString = "Persist Security Info=True;User ID={2};Password={3};Data Source={0};Initial Catalog={1};";

        /// <summary>
        /// Gets the begin sentence sequence for commands with multiple 
        /// sentences (statement blocks).
        /// </summary>
        private readonly string m_sBeginStatementBlock = string.Empty;

        /// <summary>
        /// Gets the end sentence sequence for commands with multiple 
        /// sentences (statement blocks).
        /// </summary>
        private readonly string m_sEndStatementBlock = string.Empty;

        /// <summary>
        /// Gets a constant of SQL Server DBMS
        /// </summary>
        private readonly string m_sEmptyBlobValue = "0x";

        /// <summary>
        /// Gets the statement to execute a query.
        /// </summary>
        private readonly string m_sExecQuerySentence = "EXEC ";

        /// <summary>
        /// Gets the statement to execute a stored procedure.
        /// </summary>
        private readonly string m_sExecSPStatement = "EXEC ";

        /// <summary>
        /// Gets the begin sequence to delimit stored procedure parameters.
        /// </summary>
        private readonly string m_sBeginSPParams = string.Empty;

        /// <summary>
        /// Gets the end sequence to delimit stored procedure parameters.
        /// </summary>
        private readonly string m_sEndSPParams = string.Empty;

        /// <summary>
        /// Gets whether the default values need to be delimited by parentheses.
        /// </summary>
        private readonly bool m_bDefaultValuesEnclosed = true;

        /// <summary>
        /// Gets the concatenation symbol.
        /// </summary>
        private readonly string m_sConcatSymbol = "+";

        /// <summary>
        /// Gets whether the provider supports using a SELECT command after an insert, update 
        /// or delete command.
        /// </summary>
        private readonly bool m_bEnabledSelectAfterChange = true;

        /// <summary>
        /// Gets an empty string representation.
        /// </summary>
        private readonly string m_sEmptyString = string.Empty;

        /// <summary>
        /// Gets the template of a constant query. Unlike SQL queries this query
        /// doesn't need to reference a table.
        /// </summary>
        private readonly string m_sConstantQueryTemplate = "SELECT {0}";

        /// <summary>
        /// Gets the maximum length of an identifier.
        /// </summary>
        private readonly int m_iMaxDbIdLength = 128;

        /// <summary>
        /// Gets the opening character to quote a database object.
        /// </summary>
        private readonly string m_sQuotedNameOpenChar = "[";

        /// <summary>
        /// Gets the closing character to quote a database object.
        /// </summary>
        private readonly string m_sQuotedNameCloseChar = "]";

        /// <summary>
        /// Gets the default precision for a DECIMAL datatype.
        /// </summary>
        private readonly byte m_iDecimalDefaultPrecision = 18;

        /// <summary>
        /// Gets the default precision for a NUMERIC datatype.
        /// </summary>
        private readonly byte m_iNumericDefaultPrecision = 18;

        /// <summary>
        /// Gets the default scale for a NUMERIC datatype.
        /// </summary>
        private readonly byte m_iNumericDefaultScale = 0;

        /// <summary>
        /// Gets the keyword used to specify a storage related to a table.
        /// It's mainly used for databases as Oracle and DB2.
        /// </summary>
        private readonly string m_sKeywordStorageTable = string.Empty;

        /// <summary>
        /// Gets the keyword used to specify a storage related to an index
        /// in a CREATE TABLE statement. It's mainly used for databases 
        /// as Oracle and DB2.
        /// </summary>
        private readonly string m_sKeywordStorageIndex = string.Empty;

        /// <summary>
        /// Gets the template of an ORDER BY sentence.
        /// </summary>
        private readonly string m_sOrderByStringTemplate = "{0}";

        /// <summary>
        /// Gets the maximum length of a VARCHAR column.
        /// </summary>
        private readonly int m_iVarcharMaxLength = 7800;

        /// <summary>
        /// Gets the NOLOCK sentence to avoid locking rows in a current transaction
        /// when doing a SELECT query.
        /// </summary>
        private readonly string m_sSelectWithNoLock = " WITH (NOLOCK) ";

        /// <summary>
        /// Gets the RECOMPILE sentence
        /// </summary>
        private readonly string m_sSelectWithOptionRecompile = " OPTION(RECOMPILE) ";        

        /// <summary>
        /// Gets the ROWLOCK sentence to avoid locking tables in a current transaction
        /// when doing an UPDATE command.
        /// </summary>
        private readonly string m_sUpdateWithRowLock = " WITH (ROWLOCK) ";

        /// <summary>
        /// Gets the keyword used to specify the name of the primary key.
        /// It's used for drop primary key sentence.
        /// Example: "ALTER TABLE mytable DROP PRIMARY KEY myconstraint"
        /// </summary>
        private readonly string m_sKeywordDropPKIndex = string.Empty;

        /// <summary>
        /// Keyword for LEN function
        /// </summary>
        private readonly string m_sStringLenghtFunction = "len";

        /// <summary>
        /// Gets current date function
        /// </summary>
        private readonly string _currentDateFunction = "GETDATE()";

        /// <summary>
        /// Gets integer data type name
        /// </summary>
        private readonly string _integerDataTypeName = "INT";

        /// <summary>
        /// Gets integer data type's default length
        /// </summary>
        private readonly string _integerDefaultLength = string.Empty;

        /// <summary>
        /// Wizard function prefix dbo
        /// </summary>
        private readonly string m_sFunctionPrefix = "dbo.";

        /// <summary>
        /// Gets IIdentityType modifier defined for database in use.
        /// </summary>
        public string IdentityTypeModifier
        {
            // The value is used as a column modifier, where the identity starts at 1 and grows by
            // 1.
            get { return m_sIdentityTypeModifier; }
        }

        /// <summary>
        /// Gets IIdentityType SET IDENTITY_INSERT ON
        /// </summary>
        public string SetIdentiyInsertOn
        {
            // The {0} placeholder takes the table name, which is not quoted here, so callers must
            // pass an already quoted name when needed.
            get { return m_sSetIdentiyInsertOn; }
        }

        /// <summary>
        /// Gets IIdentityType SET IDENTITY_INSERT OFF
        /// </summary>
        public string SetIdentiyInsertOff
        {
            get { return m_sSetIdentiyInsertOff; }
        }

        /// <summary>
        /// Gets the assigning template for command parameters 
        /// in functions or stored procedures. 
        /// </summary>
        public string AssignTemplate
        {
            // Format slots are the target parameter first and the assigned expression second, for
            // example "SET @a = 5 ".
            get { return m_sAssignTemplate; }
        }

        /// <summary>
        /// Gets the default connection string template.
        /// </summary>
        public string DefaultConnString
        {
            // Format slots are server {0}, catalog {1}, user {2} and password {3}, which is not
            // the order they appear in the string.
            get { return m_sDefaultConnString; }
        }

        /// <summary>
        /// Gets the begin sentence sequence for commands with multiple 
        /// sentences (statement blocks).
        /// </summary>
        public string BeginStatementBlock
        {
            // SQL Server needs no wrapper around a batch of statements, so both block delimiters
            // are empty.
            get { return m_sBeginStatementBlock; }
        }

        /// <summary>
        /// Gets the end sentence sequence for commands with multiple 
        /// sentences (statement blocks).
        /// </summary>
        public string EndStatementBlock
        {
            get { return m_sEndStatementBlock; }
        }

        /// <summary>
        /// Gets the statement to execute a query.
        /// </summary>
        public string ExecQuerySentence
        {
            get { return m_sExecQuerySentence; }
        }

        /// <summary>
        /// Gets the statement to execute a stored procedure.
        /// </summary>
        public string ExecSPStatement
        {
            get { return m_sExecSPStatement; }
        }

        /// <summary>
        /// Gets the begin sequence to delimit stored procedure parameters.
        /// </summary>
        public string BeginSPParams
        {
            // Stored procedure parameters follow the EXEC name directly, so no delimiters are
            // emitted around them.
            get { return m_sBeginSPParams; }
        }

        /// <summary>
        /// Gets the end sequence to delimit stored procedure parameters.
        /// </summary>
        public string EndSPParams
        {
            get { return m_sEndSPParams; }
        }

        /// <summary>
        /// Gets whether the default values need to be delimited by parentheses.
        /// </summary>
        public bool DefaultValuesEnclosed
        {
            get { return m_bDefaultValuesEnclosed; }
        }

        /// <summary>
        /// Gets the concatenation symbol.
        /// </summary>
        public string ConcatSymbol
        {
            get { return m_sConcatSymbol; }
        }

        /// <summary>
        /// Gets whether the provider supports using a SELECT command after an insert, update 
        /// or delete command.
        /// </summary>
        public bool EnabledSelectAfterChange
        {
            get { return m_bEnabledSelectAfterChange; }
        }

        /// <summary>
        /// Gets whether the provider treats an empty string as a NULL value.
        /// </summary>
        public bool EmptyStringIsNull
        {
            // Unlike providers that store '' as NULL, SQL Server keeps an empty string distinct,
            // so callers must not fold the two together.
            get { return false; }
        }

        /// <summary>
        /// Gets an empty string representation.
        /// </summary>
        public string EmptyString
        {
            get { return m_sEmptyString; }
        }

        /// <summary>
        /// Gets the template of a constant query. Unlike SQL queries this query
        /// doesn't need to reference a table.
        /// </summary>
        public string ConstantQueryTemplate
        {
            // The template is filled with an expression alone, for example "SELECT GETDATE()",
            // because SQL Server allows a SELECT with no FROM clause.
            get { return m_sConstantQueryTemplate; }
        }

        /// <summary>
        /// Gets the maximum length of an identifier.
        /// </summary>
        public int MaxDbIdLength
        {
            // 128 characters is the SQL Server limit for identifiers such as table, column and
            // constraint names.
            get { return m_iMaxDbIdLength; }
        }

        /// <summary>
        /// Gets the opening character to quote a database object.
        /// </summary>
        public string QuotedNameOpenChar
        {
            get { return m_sQuotedNameOpenChar; }
        }

        /// <summary>
        /// Gets the closing character to quote a database object.
        /// </summary>
        public string QuotedNameCloseChar
        {
            get { return m_sQuotedNameCloseChar; }
        }

        /// <summary>
        /// Gets the default precision for a DECIMAL datatype.
        /// </summary>
        public byte DecimalDefaultPrecision
        {
            get { return m_iDecimalDefaultPrecision; }
        }

        /// <summary>
        /// Gets the default scale for a DECIMAL datatype.
        /// </summary>
        public byte DecimalDefaultScale
        {
            get { return m_iDecimalDefaultScale; }
        }

        /// <summary>
        /// Gets the default precision for a NUMERIC datatype.
        /// </summary>
        public byte NumericDefaultPrecision
        {
            get { return m_iNumericDefaultPrecision; }
        }

        /// <summary>
        /// Gets the default scale for a NUMERIC datatype.
        /// </summary>
        public byte NumericDefaultScale
        {
            get { return m_iNumericDefaultScale; }
        }

        /// <summary>
        /// Gets whether the provider is case sensitive.
        /// </summary>
        public bool CaseSensitive
        {
            // This value is fixed and does not query the server collation, so identifier
            // comparisons built on it ignore case.
            get { return false; }
        }

        /// <summary>
        /// Gets the keyword used to specify a storage related to a table.
        /// It's mainly used for databases as Oracle and DB2.
        /// </summary>
        public string KeywordStorageTable
        {
            get { return m_sKeywordStorageTable; }
        }

        /// <summary>
        /// Gets the keyword used to specify a storage related to an index
        /// in a CREATE TABLE statement. It's mainly used for databases 
        /// as Oracle and DB2.
        /// </summary>
        public string KeywordStorageIndex
        {
            get { return m_sKeywordStorageIndex; }
        }

        /// <summary>
        /// Gets the template of an ORDER BY sentence.
        /// </summary>
        public string OrderByStringTemplate
        {
            // The template passes the ORDER BY expression through unchanged.
            get { return m_sOrderByStringTemplate; }
        }

        /// <summary>
        /// Gets the maximum length of a VARCHAR column.
        /// </summary>
        public int VarcharMaxLength
        {
            // This is the column length limit the platform applies, which is below the SQL Server
            // varchar(8000) maximum.
            get { return m_iVarcharMaxLength; }
        }

        /// <summary>
        /// Gets a constant of SQL Server DBMS
        /// </summary>
        public string EmptyBlobValue
        {
            // "0x" is the SQL Server literal for a zero-length binary value.
            get { return m_sEmptyBlobValue; }
        }

        /// <summary>
        /// Gets the NOLOCK sentence to avoid locking rows in a current transaction
        /// when doing a SELECT query.
        /// </summary>
        public string SelectWithNoLock
        {
            // The surrounding spaces let the hint be appended directly after a table name without
            // extra separators.
            get { return m_sSelectWithNoLock; }
        }

        /// <summary>
        /// Gets the RECOMPILE sentence
        /// </summary>
        public string SelectWithOptionRecompile
        {
            get { return m_sSelectWithOptionRecompile; }
        }

        /// <summary>
        /// Gets the ROWLOCK sentence to avoid locking tables in a current transaction
        /// when doing an UPDATE command.
        /// </summary>
        public string UpdateWithRowLock
        {
            // The surrounding spaces let the hint be appended directly after the UPDATE target
            // without extra separators.
            get { return m_sUpdateWithRowLock; }
        }

        /// <summary>
        /// Gets the keyword used to specify the name of the primary key.
        /// It's used for drop primary key sentence.
        /// Example: "ALTER TABLE mytable DROP PRIMARY KEY myconstraint"
        /// </summary>
        public string KeywordDropPKIndex
        {
            get { return m_sKeywordDropPKIndex; }
        }

        /// <summary>
        /// Keyword for LEN function
        /// </summary>
        public string StringLenghtFunction
        {
            get { return m_sStringLenghtFunction; }
        }

        /// <summary>
        /// Gets current date function
        /// </summary>
        public string CurrentDate
        {
            get { return _currentDateFunction; }
        }

        /// <summary>
        /// Gets the integer data type name
        /// </summary>
        public string IntegerDataTypeName
        {
            get { return _integerDataTypeName; }
        }

        /// <summary>
        /// Gets integer data type's default length
        /// </summary>
        public string IntegerDefaultLength
        {
            get { return _integerDefaultLength; }
        }

        /// <summary>
        /// Gets the database procedure and functions prefix
        /// </summary>
        /// <param name="oDBConf">Database configuration</param>
        /// <returns>Database wizard procedures prefix</returns>
        public string GetFunctionPrefix(CConfiguration oDBConf)
        {
            // The configuration argument is ignored, so the prefix is always "dbo." for SQL
            // Server.
            return m_sFunctionPrefix;
        }

        /// <summary>
        /// Replaces a Top number in a SQL Server sentence. The original 
        /// sentence may have no Top clause specified
        /// </summary>
        /// <param name="sql">Original sentence</param>
        /// <param name="top">Top number to replace with</param>
        /// <returns>Modified sentence</returns>
        public string replaceTopSentence(string sql, int top)
        {
            // Only the first "select" in the text is found, and the match ignores case; any text
            // before it is copied unchanged.
            int iPos = sql.ToLower().IndexOf("select");

            var sbr = new System.Text.StringBuilder();
            string sPart;

            //Delete a first 'Select' of a subquery
            if (iPos > 0)
            {
                sbr.Append(sql.Substring(0, iPos));
                // The 6 characters of "select" are skipped and the text after them follows the new
                // TOP clause. An existing TOP is removed below, so "SELECT TOP 5 a" produces
                // "SELECT TOP n  a".
                sPart = sql.Substring(6 + iPos);
            }
            else
            {
                // This branch also runs when "select" is missing (iPos is -1), in which case the
                // first 6 characters are dropped. A string shorter than 6 characters throws
                // ArgumentOutOfRangeException.
                sPart = sql.Substring(6);
            }

            //Replace the Top number
            string sRest = sPart.TrimStart();
            if (sRest.Length > 3 && sRest.StartsWith("top", System.StringComparison.OrdinalIgnoreCase)
                && (char.IsWhiteSpace(sRest[3]) || sRest[3] == '('))
            {
                sRest = sRest.Substring(3).TrimStart();
                int iEnd = 0;
                if (sRest.StartsWith("("))
                {
                    iEnd = sRest.IndexOf(')') + 1;
                }
                else
                {
                    while (iEnd < sRest.Length && char.IsDigit(sRest[iEnd])) iEnd++;
                }
                sPart = " " + sRest.Substring(iEnd).TrimStart();
            }

            sbr.AppendFormat("SELECT TOP {0} ", top);
            sbr.Append(sPart);

            return sbr.ToString();
        }

        /// <summary>
        /// Returns an enclosed object name
        /// </summary>
        /// <param name="objectName">Object name to be quoted</param>
        /// <returns>Object name quoted</returns>
        public string QuoteDBObject(string objectName)
        {
            // Surrounding whitespace is removed before the name is wrapped, and any bracket inside
            // the name is not escaped.
            string sName = objectName.Trim();
            return this.QuotedNameOpenChar + sName + this.QuotedNameCloseChar;
        }

        /// <summary>
        /// Removes the enclosing marks in a database object name.
        /// </summary>
        /// <param name="objectName">Database object name to clean</param>
        /// <returns>Database object name without enclosing characters</returns>
        public string UnquoteDBObject(string objectName)
        {
            string sName = objectName.Trim();
            // Both bracket quoting and ANSI double-quote quoting are accepted, so names quoted by
            // either convention come back bare.
            if (sName.StartsWith(this.QuotedNameOpenChar) && sName.EndsWith(this.QuotedNameCloseChar))
            {
                // A single "[" or "]" character on its own matches both checks and makes
                // Substring(1, -1) throw.
                return sName.Substring(1, sName.Length - 2);
            }
            else if (sName.StartsWith("\"") && sName.EndsWith("\""))
            {
                return sName.Substring(1, sName.Length - 2);
            }
            else
            {
                return sName;
            }
        }

        /// <summary>
        /// Allow to obtain a string conversion used to remove diacritic symbols from a field or text.
        /// Enables to do a cast to remove diacritics or to calculate On the fly as occurs in Oracle.
        /// The text for each database is the same.
        /// </summary>
        /// <param name="text">The text to apply the conversion</param>
        public string GetRemoveDiacriticsSignsSentence(string text)
        {
            // SQL Server needs no conversion here, so the text is returned unchanged for a uniform
            // interface across databases.
            return text;
        }

        /// <summary>
        /// Gets the casting for binary columns on select queries.
        /// </summary>
        /// <param name="tableAlias">The table alias.</param>
        /// <param name="columnName">Name of the column.</param>
        /// <param name="columnAlias">The column alias.</param>
        /// <returns>SELECT sentence clause</returns>
        public string GetCastingForBinaryColumnsOnSelectQueries(string tableAlias, string columnName, string columnAlias)
        {
            // The table alias and column name are inserted as given, and only the result alias is
            // bracket quoted. For example ("t", "Data", "D") gives "cast(t.Data as VARBINARY(MAX))
            // AS [D]".
            return string.Format(
                "cast({0}.{1} as VARBINARY(MAX)) AS {2}{3}{4}",
                tableAlias,
                columnName,
                QuotedNameOpenChar,
                columnAlias,
                QuotedNameCloseChar);
        }

        /// <summary>
        /// Gets the casting for ntext columns on select queries.
        /// </summary>
        /// <param name="tableAlias">The table alias.</param>
        /// <param name="columnName">Name of the column.</param>
        /// <param name="columnAlias">The column alias.</param>
        /// <returns>SELECT sentence clause</returns>
        public string GetCastingForNTextColumnsOnSelectQueries(string tableAlias, string columnName, string columnAlias)
        {
            // Same shape as the binary cast, but to NVARCHAR(MAX), so legacy ntext columns can be
            // read as ordinary strings.
            return string.Format(
                "cast({0}.{1} as NVARCHAR(MAX)) AS {2}{3}{4}",
                tableAlias,
                columnName,
                QuotedNameOpenChar,
                columnAlias,
                QuotedNameCloseChar);
        }
    }
}
