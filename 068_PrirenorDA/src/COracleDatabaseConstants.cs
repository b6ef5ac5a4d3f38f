using System;
using System.Text;

namespace Prirenor.DA
{
    /// <summary>
    /// This class implements the interface IDatabaseConstants for Oracle databases
    /// delegating responsibility of specific implementation constructs for 
    /// this specific database vendor
    /// </summary>
    public class COracleDatabaseConstants : IDatabaseConstants
    {
        /// <summary>
        /// Changed From: removes from diacritics signs
        /// </summary>
        public   const string CHANGEFROM = "'áéíóúàèìòùãõâêîôûäëïöüñçÁÉÍÓÚÀÈÌÒÙÃÕÂÊÎÔÛÄËÏÖÜÇÑ'";
        /// <summary>
        /// Changed To: removes from diacritics signs
        /// </summary>
        public   const string CHANGETO = "'aeiouaeiouaoaeiouaeiouncAEIOUAEIOUAOAEIOUAEIOUCN'";

        #region Private Constructos
        /// <summary>
        /// This class is a singleton
        /// </summary>
        private static COracleDatabaseConstants m_oInstance = new COracleDatabaseConstants();

        /// <summary>
        /// Default Constructor
        /// </summary>
        private COracleDatabaseConstants()
        {
        }
        #endregion

        #region IDatabaseConstants implementation
        /// <summary>
        /// Returns the <see cref="COracleDatabaseConstants"/> instance
        /// </summary>
        public static COracleDatabaseConstants Instance
        {
            // The single instance is created when the type is initialized and is shared by every
            // caller.
            get { return m_oInstance; }
        }

        /// <summary>
        /// Gets the auto increment column type modifier
        /// </summary>
        public string IdentityTypeModifier
        {
            get { return m_sIdentityTypeModifier; }
        }

        /// <summary>
        /// Gets the SQL Sentence for Set Identity of given table On
        /// </summary>
        public string SetIdentiyInsertOn
        {
            get { return m_sSetIdentiyInsertOn; }
        }

        /// <summary>
        /// Gets the SQL Sentence for Set Identity of given table Off
        /// </summary>
        public string SetIdentiyInsertOff
        {
            get { return m_sSetIdentiyInsertOff; }
        }

        /// <summary>
        /// Gets the assignment operator format
        /// </summary>
        /// <remarks>{0} => Variable name</remarks>
        /// <remarks>{1} => Assign Value </remarks>
        public string AssignTemplate
        {
            get { return m_sAssignTemplate; }
        }

        /// <summary>
        /// Gets the default ADO.Net Connection String for Oracle
        /// </summary>
        public string DefaultConnString
        {
            // Placeholders {0}, {2} and {3} take the data source, user and password; index {1} is
            // never used, yet formatting still needs an argument in that position.
            get { return m_sDefaultConnString; }
        }

        /// <summary>
        /// Gets the Begin sentence for a sql code block
        /// </summary>
        public string BeginStatementBlock
        {
            get { return m_sBeginStatementBlock; }
        }

        /// <summary>
        /// Gets the End sentence for a sql code block
        /// </summary>
        public string EndStatementBlock
        {
            get { return m_sEndStatementBlock; }
        }

        /// <summary>
        /// Gets the Sentence to execute a dynamic SQL-Query
        /// </summary>
        public string ExecQuerySentence
        {
            get { return m_sExecQuerySentence; }
        }

        /// <summary>
        /// Gets the Exec Stored Procedure sentence
        /// </summary>
        public string ExecSPStatement
        {
            get { return m_sExecSPStatement; }
        }

        /// <summary>
        /// Gets the begin params characters for SP calls
        /// </summary>
        public string BeginSPParams
        {
            get { return m_sBeginSPParams; }
        }

        /// <summary>
        /// Gets the end params characters for SP calls
        /// </summary>
        public string EndSPParams
        {
            get { return m_sEndSPParams; }
        }

        /// <summary>
        /// Do default value must be enclosed between parentheses?
        /// </summary>
        public bool DefaultValuesEnclosed
        {
            // Oracle default values are written without surrounding parentheses.
            get { return false; }
        }

        /// <summary>
        /// Gets the Concatenation Operator Symbol
        /// </summary>
        public string ConcatSymbol
        {
            get { return m_sConcatSymbol; }
        }

        /// <summary>
        /// Gets whether the Provider allows SELECT after a INSERT, UPDATE, DELETE statements
        /// </summary>
        public bool EnabledSelectAfterChange
        {
            // Callers must issue a separate query to read data back after INSERT, UPDATE or
            // DELETE.
            get { return false; }
        }

        /// <summary>
        /// Gets whether the empty string will be interpreted as null string
        /// </summary>
        public bool EmptyStringIsNull
        {
            // Oracle stores an empty string as NULL, which is why EmptyString below returns a
            // single space.
            get { return m_bEmptyStringIsNull; }
        }

		/// <summary>
		/// Gets the empty string constant accepted by the target database
		/// </summary>
		public string EmptyString
		{
			// Returns one space rather than "", because "" would be read as NULL.
			get { return m_sEmptyString; }
		}

        /// <summary>
        /// Gets the sql format string to make a query with only constants values
        /// Use this to define a format that allows to acomplish the condition:
        /// A query like "SELECT 'Constant_Exp'" is a valid query
        /// </summary>
        /// <remarks>{0} => constant expression</remarks>
        public string ConstantQueryTemplate
        {
            get { return m_sConstantQueryTemplate; }
        }

        /// <summary>
        /// Gets the maximum length for objects identifiers
        /// </summary>
        public int MaxDbIdLength
        {
            // Names generated for objects must fit in 30 characters.
            get { return m_iMaxDbIdLength; }
        }

        /// <summary>
        /// Gets the open character for quoted object names
        /// </summary>
        public string QuotedNameOpenChar
        {
            get { return m_sQuotedNameOpenChar; }
        }

        /// <summary>
        /// Gets the close character for quoted objects names
        /// </summary>
        public string QuotedNameCloseChar
        {
            get { return m_sQuotedNameCloseChar; }
        }

        /// <summary>
        /// Gets the decimal default precision
        /// </summary>
        public byte DecimalDefaultPrecision
        {
            get { return m_iDecimalDefaultPrecision; }
        }

        /// <summary>
        /// Gets the decimal default scale
        /// </summary>
        public byte DecimalDefaultScale
        {
            get { return m_iDecimalDefaultScale; }
        }

        /// <summary>
        /// Gets the numeric default precision
        /// </summary>
        public byte NumericDefaultPrecision
        {
            get { return m_iNumericDefaultPrecision; }
        }

        /// <summary>
        /// Gets the numeric default scale
        /// </summary>
        public byte NumericDefaultScale
        {
            get { return m_iNumericDefaultScale; }
        }

        /// <summary>
        /// Gets whether the database is case sensitive
        /// </summary>
        public bool CaseSensitive
        {
            get { return m_bCaseSensitive; }
        }

        /// <summary>
        /// Gets user neccesity to set storage for table create statement
        /// </summary>
        public string KeywordStorageTable
        {
            get { return m_sKeywordStorageTable; }
        }

        /// <summary>
        /// Gets user neccesity to set stora for index create statement
        /// </summary>
        public string KeywordStorageIndex
        {
            get { return m_sKeywordStorageIndex; }
        }

        /// <summary>
        /// Gets the template for function expressions in order by clause(s)
        /// </summary>
        public string OrderByStringTemplate
        {
            get { return m_sOrderByStringTemplate; }
        }

        /// <summary>
        /// Gets the text datatype preferred max length (for function parameters sizes)
        /// </summary>
        public int VarcharMaxLength
        {
            get { return m_iVarcharMaxLength; }
        }

        /// <summary>
        /// Gets the expression that returns a empty blob from the data base context
        /// </summary>
        public string EmptyBlobValue
        {
            get { return m_sEmptyBlobValue; }
        }

        /// <summary>
        /// Gets the select with no lock hints, in table expresions
        /// </summary>
        public string SelectWithNoLock
        {
            get { return m_sSelectWithNoLock; }
        }

        /// <summary>
        /// Gets the option recompile hint for select statements
        /// </summary>
        public string SelectWithOptionRecompile
        {
            get { return m_sSelectWithOptionRecompile; }
        }

        /// <summary>
        /// Gets the row lock hint for update statements
        /// </summary>
        public string UpdateWithRowLock
        {
            get { return m_sUpdateWithRowLock; }
        }

        /// <summary>
        /// Gets the sql statement to drop the primary key index of a table
        /// </summary>
        public string KeywordDropPKIndex
        {
            get { return m_sKeywordDropPKIndex; }
        }

        /// <summary>
        /// Gets function / statement that returns the lenght of a string in number of characters.  
        /// </summary>
        public string StringLenghtFunction
        {
            get { return m_sStringLenghtFunction; }
        }

        /// <summary>
        /// Returns SYSDATE, which is the database server clock, not the client clock.
        /// </summary>
        public string CurrentDate { get { return _currentDateFunction; } }

        /// <summary>
        /// Returns name for Integer data type (integer, int or number).
        /// </summary>
        public string IntegerDataTypeName { get { return _integerDataTypeName; } }

        /// <summary>
        /// Kept as a string including its parentheses, so that it can be appended directly after
        /// IntegerDataTypeName, as in "NUMBER(10)".
        /// </summary>
        public string IntegerDefaultLength { get { return _integerDefaultLength; } }

        /// <summary>
        /// Retrieves the schema/user prefix to the given database, made of the user name followed by a dot
        /// </summary>
        /// <param name="oDBConf">The database configuration</param>
        public string GetFunctionPrefix(CConfiguration oDBConf)
        {
            // Functions are addressed through the schema of the configured user, for example
            // "APPUSER." followed by the function name.
            return oDBConf.Username + ".";
        }

        /// <summary>
        /// Replace the top sentense 
        /// </summary>
        /// <param name="sql"></param>
        /// <returns></returns>
        public string replaceTopSentence(string sql, int top)
        {
            // Open the builder and replace top sentence
            StringBuilder sOutput = new StringBuilder();

            // The query is wrapped as an inline view, so the row limit applies after its own
            // filtering, grouping and ordering; for top 10, "SELECT * FROM T where A=1" becomes
            // "SELECT * FROM (SELECT * FROM T where A=1) WHERE rownum <= 10".
            sOutput.Append("SELECT * FROM (");
            sOutput.Append(sql);
            sOutput.AppendFormat(") WHERE rownum <= {0}", top);

            return sOutput.ToString();
        }

        /// <summary>
        /// Quotes a database object (table, stored procedure, function)
        /// </summary>
        /// <param name="objectName">Object name to quote</param>
        /// <returns></returns>
        public string QuoteDBObject(string objectName)
        {
            // Both quote characters are empty for Oracle, so the result here is only the trimmed
            // name.
            string sObjectName = objectName.Trim();
            return QuotedNameOpenChar + sObjectName + QuotedNameCloseChar;
        }

        /// <summary>
        /// Unquotes a database object name
        /// </summary>
        /// <param name="objectName">Object name to unquote</param>
        /// <returns></returns>
        public string UnquoteDBObject(string objectName)
        {
            string sObjectName = objectName.Trim();
            // Because the quote characters are empty, the first two checks fail and the trimmed
            // name is always returned unchanged.
            if (!string.IsNullOrEmpty(QuotedNameOpenChar) && !string.IsNullOrEmpty(QuotedNameCloseChar) && sObjectName.Length >= 2 && sObjectName.StartsWith(QuotedNameOpenChar) && sObjectName.EndsWith(QuotedNameCloseChar))
                return sObjectName.Substring(1, sObjectName.Length - 2);

            return sObjectName;
        }

        /// <summary>
        /// Composes a statement that can be used in sql statements to remove diacritic marks from 
        /// a text
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        public string GetRemoveDiacriticsSignsSentence(string text)
        {
            // TRANSLATE maps each character of the first list to the character at the same
            // position in the second list, so both constants must keep the same length and order;
            // the text argument is inserted as raw SQL.
            return "TRANSLATE(" + text + ", " + CHANGEFROM + ", " + CHANGETO + ")";
        }

        /// <summary>
        /// Provides a converted column name for binary columns to be used on select statements
        /// </summary>
        /// <param name="tableAlias">Name or alias of the table</param>
        /// <param name="columnName">Column name</param>
        /// <param name="columnAlias">Column (new) alias</param>
        /// <returns>The column cast to RAW(2000) with the given alias</returns>
        public string GetCastingForBinaryColumnsOnSelectQueries(string tableAlias, string columnName, string columnAlias)
        {
            // Binary columns are read as at most 2000 bytes of RAW; the alias gets the quote
            // characters, which are empty here.
            return string.Format("cast({0}.{1} as RAW(2000)) AS {2}{3}{4}", tableAlias, columnName, QuotedNameOpenChar, columnAlias, QuotedNameCloseChar);
        }

        /// <summary>
        /// Provides a converted column name for ntext columns to be used on select statements
        /// </summary>
        /// <param name="tableAlias">Name or alias of the table</param>
        /// <param name="columnName">Column name</param>
        /// <param name="columnAlias">Column (new) alias</param>
        /// <returns></returns>
        public string GetCastingForNTextColumnsOnSelectQueries(string tableAlias, string columnName, string columnAlias)
        {
            // Only the first 2000 characters of the LOB are read, so longer text is cut off in the
            // select result.
            return string.Format("cast(DBMS_LOB.SUBSTR({0}.{1}, 2000) as NVARCHAR2(2000)) AS {2}{3}{4}", tableAlias, columnName, QuotedNameOpenChar, columnAlias, QuotedNameCloseChar);
        }
        #endregion
        #region Private Fields

        /// <summary>
        /// Empty strings are interpreted as null strings
        /// </summary>
        private const bool m_bEmptyStringIsNull = true;

        /// <summary>
        /// Auto increment column type modifier
        /// </summary>
        private readonly string m_sIdentityTypeModifier = string.Empty;

        /// <summary>
        /// SQL Sentence for Set Identity of given table On
        /// </summary>
        private readonly string m_sSetIdentiyInsertOn = string.Empty;

        /// <summary>
        /// SQL Sentence for Set Identity of given table Off
        /// </summary>
        private readonly string m_sSetIdentiyInsertOff = string.Empty;

        /// <summary>
        /// Format of the assign instruction in programmer defined variables
        /// </summary>
        /// <remarks>{0} => VarName</remarks>
        /// <remarks>{1} => VarValue</remarks>
        private readonly string m_sAssignTemplate = "{0}:={1}";

        /// <summary>
        /// The Server/Database/User/Pass values must be setted for a correct 
        /// working of a connection to a database
        /// </summary>
        private readonly string m_sDefaultConnString =
            "Data Source={0};User ID={2};Password={3};Unicode=True;";

        /// <summary>
        /// Begin statement block sentence
        /// </summary>
        private readonly string m_sBeginStatementBlock = "BEGIN\n";

        /// <summary>
        /// End statement block sentence
        /// </summary>
        private readonly string m_sEndStatementBlock = "\nEND;";

        /// <summary>
        /// Dynamic query execution statement, followed by the query text
        /// </summary>
        private readonly string m_sExecQuerySentence = "EXECUTE IMMEDIATE ";

        /// <summary>
        /// Exec static SP statement
        /// </summary>
        private readonly string m_sExecSPStatement = string.Empty;

        /// <summary>
        /// Params begin character
        /// </summary>
        private readonly string m_sBeginSPParams = "(";

        /// <summary>
        /// Params end character
        /// </summary>
        private readonly string m_sEndSPParams = ")";

        /// <summary>
        /// Concatenation operator symbol
        /// </summary>
        private readonly string m_sConcatSymbol = "||";

		/// <summary>
		/// Empty string constant
		/// </summary>
		private readonly string m_sEmptyString = " ";

        /// <summary>
        /// Constant query template, selecting from DUAL
        /// </summary>
        private readonly string  m_sConstantQueryTemplate = "SELECT {0} FROM DUAL";

        /// <summary>
        /// Maximum length for database identifiers
        /// </summary>
        private readonly int m_iMaxDbIdLength = 30;

        /// <summary>
        /// Openning character for quoted object names
        /// </summary>
        private readonly string m_sQuotedNameOpenChar = string.Empty;

        /// <summary>
        /// Closing character for quoted object names
        /// </summary>
        private readonly string m_sQuotedNameCloseChar = string.Empty;

        /// <summary>
        /// Decimal datatype default precision
        /// </summary>
        private readonly byte m_iDecimalDefaultPrecision = 18;

        /// <summary>
        /// Decimal datatype default scale
        /// </summary>
        private readonly byte m_iDecimalDefaultScale = 4;

        /// <summary>
        /// Numeric datatype default precision
        /// </summary>
        private readonly byte m_iNumericDefaultPrecision = 17;

        /// <summary>
        /// Numeric datatype default scale
        /// </summary>
        private readonly byte m_iNumericDefaultScale = 4;

        /// <summary>
        /// Are the indentifiers case sensitive
        /// </summary>
        private readonly bool m_bCaseSensitive = true;

        /// <summary>
        /// Storage keyword for table creation
        /// </summary>
        private readonly string m_sKeywordStorageTable = "TABLESPACE PRIRENOR";

        /// <summary>
        /// Storage keyword for index creation
        /// </summary>
        private readonly string m_sKeywordStorageIndex = "USING INDEX TABLESPACE BIZAGIIDX";

        /// <summary>
        /// Template for function expressions in order by clause(s)
        /// </summary>
        private readonly string  m_sOrderByStringTemplate = "NLSSORT({0},'NLS_SORT=generic_m')";

        /// <summary>
        /// Text datatype preferred max length
        /// </summary>
        private readonly int m_iVarcharMaxLength = 4000;

        /// <summary>
        /// Expression that returns a empty blob from the data base context
        /// </summary>
        private readonly string  m_sEmptyBlobValue = "empty_blob()";

        /// <summary>
        /// No lock hints for select in table expressions
        /// </summary>
        private readonly string m_sSelectWithNoLock = string.Empty;

        /// <summary>
        /// Option Recompile for select statetements
        /// </summary>
        private readonly string m_sSelectWithOptionRecompile = string.Empty;

        /// <summary>
        /// Row lock hint for update statements
        /// </summary>
        private readonly string m_sUpdateWithRowLock = string.Empty;

        /// <summary>
        /// Statetement to drop the primary key index of a table
        /// </summary>
        private readonly string m_sKeywordDropPKIndex = " DROP INDEX ";

        /// <summary>
        /// Function to reutrn the dimension (lenght) of a string in number of characters
        /// </summary>
        private readonly string m_sStringLenghtFunction = "length";

        /// <summary>
        /// Constant for current date function.
        /// </summary>
        private readonly string _currentDateFunction = "SYSDATE";
        /// <summary>
        /// Constant for Integer data type.
        /// </summary>
        private readonly string _integerDataTypeName = "NUMBER";
        /// <summary>
        /// Constant for Integer data type default denimension.
        /// </summary>
        private readonly string _integerDefaultLength = "(10)";
        #endregion
    }
}
