/*
 * Supplies Oracle-specific SQL fragments and limits through IDatabaseConstants using one shared
 * instance. Most members return fixed values set when fields are initialized: text for PL/SQL
 * blocks, name quoting, concatenation, constant queries and storage clauses. A few methods build
 * SQL by placing their arguments verbatim into Oracle syntax, so callers pass SQL expressions and
 * identifiers rather than literal values. Nothing changes after construction, so every caller
 * reads the same values.
 */
namespace Vision.DA
{
	using System;

	/// <summary>
	/// Summary description for COracleDatabaseConstants.
	/// </summary>
	public class COracleDatabaseConstants : IDatabaseConstants
	{
		
		/// <summary>
		/// Quoted SQL literals used as the second and third arguments of Oracle TRANSLATE in
		/// GetRemoveDiacriticsSignsSentence. Each accented character is replaced by the character
		/// at the same position in CHANGETO.
		/// </summary>
		public const string CHANGEFROM = "'áéíóúàèìòùãõâêîôûäëïöüñçÁÉÍÓÚÀÈÌÒÙÃÕÂÊÎÔÛÄËÏÖÜÇÑ'";
		public const string CHANGETO = "'aeiouaeiouaoaeiouaeiouncAEIOUAEIOUAOAEIOUAEIOUCN'";
		/// <summary>
		/// Oracle stores an empty string as NULL, so this is reported as true.
		/// </summary>
		private const bool m_bEmptyStringIsNull = true;

		/// <summary>
		/// Created once when the type initializes; the private constructor keeps it the only
		/// instance.
		/// </summary>
		private static COracleDatabaseConstants m_oInstance = new COracleDatabaseConstants();

		public static COracleDatabaseConstants Instance
		{
			get
			{
				return m_oInstance;
			}
		}

		private COracleDatabaseConstants()
		{

		}

		#region IDatabaseConstants Members

		private readonly string m_sIdentityTypeModifier = string.Empty;

		public string IdentityTypeModifier
		{
			get
			{
				return m_sIdentityTypeModifier;
			}
		}

		private readonly string m_sSetIdentiyInsertOn = string.Empty;

		public string SetIdentiyInsertOn
		{
			get
			{
				return m_sSetIdentiyInsertOn;
			}
		}

		private readonly string m_sSetIdentiyInsertOff = string.Empty;

		public string SetIdentiyInsertOff
		{
			get
			{
				return m_sSetIdentiyInsertOff;
			}
		}

		/// <summary>
		/// PL/SQL assignment syntax, e.g. formatting with "v" and "1" gives "v:=1".
		/// </summary>
		private readonly string m_sAssignTemplate = "{0}:={1}";

		public string AssignTemplate
		{
			get
			{
				return m_sAssignTemplate;
			}
		}

		/// <summary>
		/// Only placeholders 0, 2 and 3 appear, so a format argument at index 1 is never placed in
		/// the result.
		/// </summary>
		private readonly string m_sDefaultConnString = "Data Source={0};User ID={2};Password={3};Unicode=True;";

		public string DefaultConnString
		{
			get
			{
				return m_sDefaultConnString;
			}
		}

		/// <summary>
		/// Together with EndStatementBlock, this wraps statements in an anonymous PL/SQL block,
		/// e.g. "BEGIN\nstmt;\nEND;".
		/// </summary>
		private readonly string m_sBeginStatementBlock = "BEGIN\n";

		public string BeginStatementBlock
		{
			get
			{
				return m_sBeginStatementBlock;
			}
		}

		private readonly string m_sEndStatementBlock = "\nEND;";

		public string EndStatementBlock
		{
			get
			{
				return m_sEndStatementBlock;
			}
		}

		/// <summary>
		/// Empty because a procedure inside a PL/SQL block is called by its name alone, with
		/// arguments in the parentheses given by BeginSPParams and EndSPParams.
		/// </summary>
		private readonly string m_sExecSPStatement = string.Empty;

		public string ExecSPStatement
		{
			get
			{
				return m_sExecSPStatement;
			}
		}

		private readonly string m_sBeginSPParams = "(";

		public string BeginSPParams
		{
			get
			{
				return m_sBeginSPParams;
			}
		}

		private readonly string m_sEndSPParams = ")";

		public string EndSPParams
		{
			get
			{
				return m_sEndSPParams;
			}
		}

		public bool DefaultValuesEnclosed
		{
			get
			{
				return false;
			}
		}

		private readonly string m_sConcatSymbol = "||";

		public string ConcatSymbol
		{
			get
			{
				return m_sConcatSymbol;
			}
		}

		public bool EnabledSelectAfterChange
		{
			get
			{
				return false;
			}
		}

		public bool EmptyStringIsNull
		{
			get
			{
				return m_bEmptyStringIsNull;
			}
		}

		/// <summary>
		/// A single space rather than "", because Oracle would store "" as NULL.
		/// </summary>
		private readonly string m_sEmptyString = " ";

		public string EmptyString
		{
			get
			{
				return m_sEmptyString;
			}
		}

		/// <summary>
		/// DUAL is Oracle's one-row table, so "SELECT SYSDATE FROM DUAL" returns exactly one value.
		/// </summary>
		private readonly string m_sConstantQueryTemplate = "SELECT {0} FROM DUAL";

		public string ConstantQueryTemplate
		{
			get
			{
				return m_sConstantQueryTemplate;
			}
		}

		/// <summary>
		/// The identifier length limit that Oracle long enforced for table, column and constraint
		/// names.
		/// </summary>
		private readonly int m_iMaxDbIdLength = 30;

		public int MaxDbIdLength
		{
			get
			{
				return m_iMaxDbIdLength;
			}
		}

		private readonly string m_sQuotedNameOpenChar = "\"";

		public string QuotedNameOpenChar
		{
			get
			{
				return m_sQuotedNameOpenChar;
			}
		}

		private readonly string m_sQuotedNameCloseChar = "\"";

		public string QuotedNameCloseChar
		{
			get
			{
				return m_sQuotedNameCloseChar;
			}
		}

		private readonly byte m_iDecimalDefaultPrecision = 18;
		public byte DecimalDefaultPrecision
		{
			get
			{
				return m_iDecimalDefaultPrecision;
			}

		}

		private readonly byte m_iDecimalDefaultScale = 4;
		public Byte DecimalDefaultScale
		{
			get
			{
				return m_iDecimalDefaultScale;
			}
		}

		private readonly byte m_iNumericDefaultPrecision = 17;
		public byte NumericDefaultPrecision
		{
			get
			{
				return m_iNumericDefaultPrecision;
			}
		}

		private readonly byte m_iNumericDefaultScale = 4;
		public byte NumericDefaultScale
		{
			get
			{
				return m_iNumericDefaultScale;
			}
		}

		private readonly bool m_bCaseSensitive = true;
		public bool CaseSensitive
		{
			get
			{
				return m_bCaseSensitive;
			}
		}

		private readonly string m_sKeywordStorageTable = "TABLESPACE PRIRENOR";
		public string KeywordStorageTable
		{
			get
			{
				return m_sKeywordStorageTable;
			}
		}

		private readonly string m_sKeywordStorageIndex = "USING INDEX TABLESPACE BIZAGIIDX";
		public string KeywordStorageIndex
		{
			get
			{
				return m_sKeywordStorageIndex;
			}
		}

		/// <summary>
		/// NLSSORT sorts by a linguistic rule rather than by raw character codes, e.g. "ORDER BY
		/// NLSSORT(name,'NLS_SORT=generic_m')".
		/// </summary>
		private readonly string m_sOrderByStringTemplate = "NLSSORT({0},'NLS_SORT=generic_m')";
		public string OrderByStringTemplate
		{
			get
			{
				return m_sOrderByStringTemplate;
			}
		}

		/// <summary>
		/// The largest size of a VARCHAR2 column in bytes under Oracle's standard limits.
		/// </summary>
		private readonly int m_iVarcharMaxLength = 4000;

		public int VarcharMaxLength
		{
			get
			{
				return m_iVarcharMaxLength;
			}
		}

		/// <summary>
		/// Oracle function that inserts an empty but non-NULL BLOB locator.
		/// </summary>
		private readonly string m_sEmptyBlobValue = "empty_blob()";
		public string EmptyBlobValue
		{
			get
			{
				return m_sEmptyBlobValue;
			}
		}

		private readonly string m_sSelectWithNoLock = string.Empty;

		public string SelectWithNoLock
		{
			get
			{
				return m_sSelectWithNoLock;
			}
		}

		private readonly string m_sUpdateWithRowLock = string.Empty;

		public string UpdateWithRowLock
		{
			get
			{
				return m_sUpdateWithRowLock;
			}
		}

		private readonly string m_sKeywordDropPKIndex = " DROP INDEX ";

		public string KeywordDropPKIndex
		{
			get
			{
				return m_sKeywordDropPKIndex;
			}
		}

		private readonly string m_sStringLenghtFunction = "length";

		public string StringLenghtFunction
		{
			get { return m_sStringLenghtFunction; }
		}

		private readonly string _currentDateFunction = "SYSDATE";

		public string CurrentDate
		{
			get { return _currentDateFunction; }
		}

		private readonly string _integerDataTypeName = "NUMBER";

		public string IntegerDataTypeName
		{
		    get { return _integerDataTypeName; }
		}

		/// <summary>
		/// Qualifies functions with the connecting user's schema, e.g. Username "APP" gives "APP.".
		/// </summary>
		public string GetFunctionPrefix(CConfiguration oDBConf)
		{
			string sFuncPrefix = oDBConf.Username + ".";
			return sFuncPrefix;
		}

		/// <summary>
		/// Adds a "rownum" limit to a Select statement.
		/// </summary>
		/// <param name="sql"></param>
		/// <param name="top"></param>
		/// <returns></returns>
		public string replaceTopSentence(string sql, int top)
		{
			// The query is wrapped as an inline view, so the limit applies after its own filtering,
			// grouping and ordering, e.g. "SELECT * FROM t WHERE a=1" becomes "SELECT * FROM
			// (SELECT * FROM t WHERE a=1) WHERE rownum <= 10".
			var sb = new System.Text.StringBuilder();
			// The limit is applied through rownum, so a top of 0 or less produces a query that
			// returns no rows.
			sb.Append("SELECT * FROM (");
			sb.Append(sql);
			sb.AppendFormat(") WHERE rownum <= {0}", top);

			return sb.ToString();
		}

		/// <summary>
		/// Returns intput objectName, the it's quoted
		/// e.g.
		/// table_name ==> "table_name"
		/// </summary>
		/// <param name="objectName"></param>
		/// <returns></returns>
		public string QuoteDBObject(string objectName)
		{
			// The name is trimmed first, so " t1 " becomes "\"t1\"". A name that is already quoted
			// gets a second pair of quotes.
			string trimmedName = objectName.Trim();
			return QuotedNameOpenChar + trimmedName + QuotedNameCloseChar;
		}

		/// <summary>
		/// Returns the input objectName unquoted, if the name is quoted
		///  e.g.
		///  table_name ==> table_name
		///  "table_name" ==> table_name
		/// </summary>
		/// <param name="objectName"></param>
		/// <returns></returns>
		public string UnquoteDBObject(string objectName)
		{
			string trimmedName = objectName.Trim();
			// A name is unquoted only when both ends carry a quote. One that is quoted at just one
			// end is returned trimmed but otherwise unchanged.
			if (trimmedName.StartsWith(QuotedNameOpenChar) && trimmedName.EndsWith(QuotedNameCloseChar))
				return trimmedName.Substring(1, trimmedName.Length - 2);

			return trimmedName;
		}

		public string GetRemoveDiacriticsSignsSentence(string text)
		{
			// For example, the text "t.name" gives "TRANSLATE(t.name, 'áé…', 'ae…')", which Oracle
			// evaluates for each row.
			string sSentence = "TRANSLATE(" + text + ", " + CHANGEFROM + ", " + CHANGETO + ")";
			return sSentence;
		}

		public string GetCastingForBinaryColumnsOnSelectQueries(string tableAlias, string columnName, string columnAlias)
		{
			// For example, ("t", "img", "Pic") gives "cast(t.img as RAW(2000)) AS \"Pic\"". The
			// alias is quoted so Oracle keeps its case.
			return string.Format("cast({0}.{1} as RAW(2000)) AS {2}{3}{4}", tableAlias, columnName, QuotedNameOpenChar, columnAlias, QuotedNameCloseChar);
		}

		public string GetCastingForNTextColumnsOnSelectQueries(string tableAlias, string columnName, string columnAlias)
		{
			// DBMS_LOB.SUBSTR takes at most the first 2000 characters of the NCLOB, so longer text
			// comes back truncated as NVARCHAR2.
			return string.Format("cast(DBMS_LOB.SUBSTR({0}.{1}, 2000) as NVARCHAR2(2000)) AS {2}{3}{4}", tableAlias, columnName, QuotedNameOpenChar, columnAlias, QuotedNameCloseChar);
		}

		#endregion
	}
}
