using System;
using System.Text;
using System.Data;
using System.Globalization;
using Vision.Defs;
using Vision.Settings;
using Prirenor.UtilCommon;

namespace Vision.DA
{
	/// <summary>
	/// Summary description for CDALogUtil.
	/// </summary>
	public class CDALogUtil
	{
		// Element separator
		private const string m_sBreakLine = "\r\n";

		// LogDAQueries parameter value
		private static bool m_bLogDAQueriesUnLoaded = true;
		private static bool m_bLogDAQueries;

		/// <summary>
		/// Flag to indicate that Data Access Queries and transactions should be logged
		/// </summary>
		public static bool LogDAQueries
		{
			get
			{
				if (m_bLogDAQueriesUnLoaded)
				{
					if (CSettingsFactory.Settings["LogDAQueries"] != null)
					{
						m_bLogDAQueries = Convert.ToBoolean(CSettingsFactory.Settings["LogDAQueries"]);
					}
					// The flag is cleared before the schema is written, so reading this property
					// during that write returns the loaded value instead of writing the schema
					// again. If Convert.ToBoolean throws, the flag stays set and the next read
					// tries the setting again. A missing setting leaves logging off.
					m_bLogDAQueriesUnLoaded = false;
					// Log schemas for tables
					if (m_bLogDAQueries)
					{
						LogTablesSchema();
					}
				}
				return m_bLogDAQueries;
			}
		}

		// LogHugeResultSetsNumRows parameter value
		private static bool m_bLogHugeResultSetsNumRowsUnLoaded = true;
		/// <summary>
		/// This is the default when the setting is absent. If Convert.ToInt32 throws, the default
		/// is kept, the flag stays set, and every read retries. The thresholds below behave the
		/// same way.
		/// </summary>
		private static int m_iLogHugeResultSetsNumRows = 500;

		/// <summary>
		/// Number of rows in a DataSet that indicates a huge result set that could affect server memory
		/// </summary>
		public static int LogHugeResultSetsNumRows
		{
			get
			{
				if (m_bLogHugeResultSetsNumRowsUnLoaded)
				{
					if (CSettingsFactory.Settings["LogHugeResultSetsNumRows"] != null)
					{
						m_iLogHugeResultSetsNumRows = Convert.ToInt32(CSettingsFactory.Settings["LogHugeResultSetsNumRows"]);
					}
					m_bLogHugeResultSetsNumRowsUnLoaded = false;
				}
				return m_iLogHugeResultSetsNumRows;
			}
		}

		// LogHugeResultSetsBytes parameter value
		private static bool m_bLogHugeResultSetsBytesUnLoaded = true;
		/// <summary>
		/// This is the default in bytes. LogResultSet selects a result set by size only when it is
		/// above this value, while the message in LogQuery is added at or above it.
		/// </summary>
		private static int m_iLogHugeResultSetsBytes = 10000;

		/// <summary>
		/// Number of bytes in a DataSet that indicates a huge result set that could affect server memory
		/// </summary>
		public static int LogHugeResultSetsBytes
		{
			get
			{
				if (m_bLogHugeResultSetsBytesUnLoaded)
				{
					if (CSettingsFactory.Settings["LogHugeResultSetsBytes"] != null)
					{
						m_iLogHugeResultSetsBytes = Convert.ToInt32(CSettingsFactory.Settings["LogHugeResultSetsBytes"]);
					}
					m_bLogHugeResultSetsBytesUnLoaded = false;
				}
				return m_iLogHugeResultSetsBytes;
			}
		}

		// LogSlowQueriesMillisecs parameter value
		private static bool m_bLogSlowQueriesMillisecsUnLoaded = true;
		/// <summary>
		/// This is the default in ms. It applies to single queries both outside and inside
		/// transactions, and it is also the limit in the gap queries of the analysis script.
		/// </summary>
		private static int m_iLogSlowQueriesMillisecs = 1000;

		/// <summary>
		/// Number of milliseconds taken by a query to be considered 'slow'
		/// </summary>
		public static int LogSlowQueriesMillisecs
		{
			get
			{
				if (m_bLogSlowQueriesMillisecsUnLoaded)
				{
					if (CSettingsFactory.Settings["LogSlowQueriesMillisecs"] != null)
					{
						m_iLogSlowQueriesMillisecs = Convert.ToInt32(CSettingsFactory.Settings["LogSlowQueriesMillisecs"]);
					}
					m_bLogSlowQueriesMillisecsUnLoaded = false;
				}
				return m_iLogSlowQueriesMillisecs;
			}
		}

		// LogSlowTransactionsMillisecs parameter value
		private static bool m_bLogSlowTransactionsMillisecsUnLoaded = true;
		/// <summary>
		/// This is the default in ms. It applies to whole transactions, measured from construction
		/// of the CTransactionLog to the end of its last entry.
		/// </summary>
		private static int m_iLogSlowTransactionsMillisecs = 1000;

		/// <summary>
		/// Number of milliseconds taken by a transaction to be considered 'slow'
		/// </summary>
		public static int LogSlowTransactionsMillisecs
		{
			get
			{
				if (m_bLogSlowTransactionsMillisecsUnLoaded)
				{
					if (CSettingsFactory.Settings["LogSlowTransactionsMillisecs"] != null)
					{
						m_iLogSlowTransactionsMillisecs = Convert.ToInt32(CSettingsFactory.Settings["LogSlowTransactionsMillisecs"]);
					}
					m_bLogSlowTransactionsMillisecsUnLoaded = false;
				}
				return m_iLogSlowTransactionsMillisecs;
			}
		}

		// Sufix that identifies with the time that all the tables were created. Used in order to create tables files.
		private static string m_sTableSuffix = DateTime.Now.ToString("yyyyMMdd_HHmmss", DateTimeFormatInfo.InvariantInfo);

		/// <summary>
		/// Writes data for begin transaction
		/// </summary>
		public static void LogBeginTransaction(CTransactionLog oTransactionLog, CQueryLog oQueryLog)
		{
			// Boundary events are always passed as in a transaction with no parameters. They are
			// only added to the transaction's entries, never written on their own, and they count
			// in numSqlQueries.
			LogExecuteQuery("BeginTransaction", (string)null, oQueryLog, true, oTransactionLog);
		}

		/// <summary>
		/// Writes data for start reused connection
		/// </summary>
		public static void LogStartReusedConnection(CTransactionLog oTransactionLog, CQueryLog oQueryLog)
		{
			LogExecuteQuery("StartReusedConnection", (string)null, oQueryLog, true, oTransactionLog);
		}

		/// <summary>
		/// Writes data for commit of the current transaction
		/// </summary>
		public static void LogCommit(CQueryLog oQueryLog, CTransactionLog oTransactionLog)
		{
			LogExecuteQuery("Commit", (string)null, oQueryLog, true, oTransactionLog);
			// Commit is added before the flush so that it becomes the transaction's last entry,
			// whose end time is taken as the transaction's end. The flush also disposes the
			// transaction, so nothing can be added after it.
			LogTransactionQueries(oTransactionLog);
		}

		/// <summary>
		/// Writes data for rollback of the current transaction
		/// </summary>
		public static void LogRollback(CQueryLog oQueryLog, CTransactionLog oTransactionLog)
		{
			// This is set before the flush, because the flush writes endWithRollback from this
			// flag.
			oTransactionLog.EndWithRollback = true;
			LogExecuteQuery("Rollback", (string)null, oQueryLog, true, oTransactionLog);
			LogTransactionQueries(oTransactionLog);
		}

		/// <summary>
		/// Writes data for end reused connection
		/// </summary>
		public static void LogEndReusedConnection(CQueryLog oQueryLog, CTransactionLog oTransactionLog)
		{
			LogExecuteQuery("EndReusedConnection", (string)null, oQueryLog, true, oTransactionLog);
			LogTransactionQueries(oTransactionLog);
		}

		/// <summary>
		/// Writes data for error in begin transaction
		/// </summary>
		public static void LogBeginTransactionError(CTransactionLog oTransactionLog, CQueryLog oQueryLog, Exception ex)
		{
			LogError("BeginTransaction", (string)null, oQueryLog, ex, true, oTransactionLog);
		}

		/// <summary>
		/// Writes data for error in start reused connection
		/// </summary>
		public static void LogStartReusedConnectionError(CTransactionLog oTransactionLog, CQueryLog oQueryLog, Exception ex)
		{
			LogError("StartReusedConnection", (string)null, oQueryLog, ex, true, oTransactionLog);
		}

		/// <summary>
		/// Writes data for error in commit of the current transaction
		/// </summary>
		public static void LogCommitError(CQueryLog oQueryLog, CTransactionLog oTransactionLog, Exception ex)
		{
			LogError("Commit", (string)null, oQueryLog, ex, true, oTransactionLog);
			LogTransactionQueries(oTransactionLog);
		}

		/// <summary>
		/// Writes data for error in rollback of the current transaction
		/// </summary>
		public static void LogRollbackError(CQueryLog oQueryLog, CTransactionLog oTransactionLog, Exception ex)
		{
			oTransactionLog.EndWithRollback = true;
			LogError("Rollback", (string)null, oQueryLog, ex, true, oTransactionLog);
			LogTransactionQueries(oTransactionLog);
		}

		/// <summary>
		/// Writes data for error in end reused connection
		/// </summary>
		public static void LogEndReusedConnectionError(CQueryLog oQueryLog, CTransactionLog oTransactionLog, Exception ex)
		{
			LogError("EndReusedConnection", (string)null, oQueryLog, ex, true, oTransactionLog);
			LogTransactionQueries(oTransactionLog);
		}

		/// <summary>
		/// Writes data for Query that returs a result set
		/// </summary>
		public static void LogResultSet(DataSet oDs, string sTableName, string sQuery, IDataProvider oProv, CQueryLog oQueryLog, CTransactionLog oTransactionLog)
		{
			// Set end time to now
			oQueryLog.EndTime = DateTime.Now;

			// Get result set size
			int iNumRows = -1;
			// -1 rows and a null size mean the DataSet or the named table was absent. LogQuery
			// writes -1 rows as SQL null and leaves out the size columns.
			CResultSetSize oResultSetSize = null;
			if (oDs != null && oDs.Tables[sTableName] != null)
			{
				iNumRows = oDs.Tables[sTableName].Rows.Count;
				oResultSetSize = new CResultSetSize(oDs.Tables[sTableName]);
			}

			// Flags that indicate if data should be logged
			bool bLongExecutionTimeOrHasChildTransaction = (oQueryLog.Duration >= LogSlowQueriesMillisecs );
			// A query is slow at or above the limit (with the default, 1000 ms counts). Rows count
			// at or above their limit (500 counts), but bytes only above theirs (10000 does not).
			// A query inside a transaction is kept whatever its figures, because the transaction
			// is judged only when it ends.
			bool bTooManyRowsOrTotalBytes = (iNumRows >= LogHugeResultSetsNumRows ) || (oResultSetSize != null && oResultSetSize.TotalBytesSize > LogHugeResultSetsBytes );

			// Log data if necessary
			if (bLongExecutionTimeOrHasChildTransaction || bTooManyRowsOrTotalBytes || oProv.InTransaction || oQueryLog.HasError)
			{
				// Set query text
				oQueryLog.SetQueryData(sQuery, GetParameters(oProv), UtilCommons.GetCurrentCallStack(), iNumRows, oResultSetSize);

				// Log query if not a transaction
				if (oProv.InTransaction)
				{
					// Add query log to transaction queries
					oTransactionLog.AddQueryLog(oQueryLog);
				}
				else
				{
					// Outside a transaction the query is written at once. Inside one, it waits for
					// the commit, rollback or end of the reused connection.
					LogQuery(oQueryLog);
				}
			}
		}

		/// <summary>
		/// Writes data for Queries that do not return a result set
		/// </summary>
		public static void LogExecuteQuery(string sQuery, IDataProvider oProv, CQueryLog oQueryLog, CTransactionLog oTransactionLog)
		{
			// Parameters are read from the provider at this call, so it must run before the
			// provider's parameters change for the next command.
			LogExecuteQuery(sQuery, GetParameters(oProv), oQueryLog, oProv.InTransaction, oTransactionLog);
		}

		/// <summary>
		/// Writes data for Queries that do not return a result set
		/// </summary>
		private static void LogExecuteQuery(string sQuery, string sSqlParams, CQueryLog oQueryLog, bool bInTransaction, CTransactionLog oTransactionLog)
		{
			// Set end time to now
			oQueryLog.EndTime = DateTime.Now;

			// Flags that indicate if data should be logged
			bool bLongExecutionTimeOrHasChildTransaction = (oQueryLog.Duration >= LogSlowQueriesMillisecs);

			// Log query if necessary
			if (bLongExecutionTimeOrHasChildTransaction || bInTransaction || oQueryLog.HasError)
			{
				// Set query text
				oQueryLog.SetQueryData(sQuery, sSqlParams, UtilCommons.GetCurrentCallStack(), -1, null);

				// Log query if not a transaction
				if (bInTransaction)
				{
					// Add query log to transaction queries
					oTransactionLog.AddQueryLog(oQueryLog);
				}
				else
				{
					LogQuery(oQueryLog);
				}
			}
		}

		/// <summary>
		/// Writes data for errors.
		/// </summary>
		public static void LogError(string sQuery, IDataProvider oProv, CQueryLog oQueryLog, Exception ex, CTransactionLog oTransactionLog)
		{
			// SetErrorData marks the query as failed, so it is always written or added to its
			// transaction, whatever its duration.
			LogError(sQuery, GetParameters(oProv), oQueryLog, ex, oProv.InTransaction, oTransactionLog);
		}

		/// <summary>
		/// Writes data for errors.
		/// </summary>
		public static void LogError(string sQuery, string sSqlParams, CQueryLog oQueryLog, Exception ex, bool bInTransaction, CTransactionLog oTransactionLog)
		{
			// Set error data
			oQueryLog.SetErrorData(ex);

			// Log query
			LogExecuteQuery(sQuery, sSqlParams, oQueryLog, bInTransaction, oTransactionLog);
		}

		/// <summary>
		/// Logs schema for tables
		/// </summary>
		private static void LogTablesSchema()
		{
			// Define schema for tables
			string[] arrLines = new string[] {
											 "",
											 "-- Table to log transactions", 
											 "create table TransLog_{0}", 
											 "(", 
											 "\tidTran int primary key clustered,", 
											 "\tstartTime datetime null, ", 
											 "\tendTime datetime null, ", 
											 "\tnumSqlQueries integer null,", 
											 "\tduration integer null, -- milliseconds", 
											 "\tdurationDB integer null, -- milliseconds", 
											 "\tdurationApp integer null, -- milliseconds", 
											 "\tendWithRollback bit null", 
											 ")", 
											 "go",
											 "", 
											 "-- Table to log Queries", 
											 "create table QueryLog_{0}", 
											 "(", 
											 "\tidQuery int primary key clustered,", 
											 "\tidTran int null,", 
											 "\tsqlText text null, ", 
											 "\tsqlParams text null,", 
											 "\tcallStack text null, ", 
											 "\tstartTime datetime null, ", 
											 "\tendTime datetime null, ", 
											 "\tduration integer null, -- milliseconds", 
											 "\tnumRows integer null,", 
											 "\tdurBetweenQrysInTran integer null, -- milliseconds", 
											 "\ttotalBytes integer null,", 
											 "\tavgRowSize integer null,", 
											 "\tconstRowSize integer null,", 
											 "\tminRowSize integer null,", 
											 "\tmaxRowSize integer null,", 
											 "\thasError bit null,", 
											 "\terrorText varchar(8000) null", 
											 ")", 
											 "go",
											 "", 
											 "-- LogHugeResultSetsNumRows : {1}", 
											 "-- LogHugeResultSetsBytes : {4}", 
											 "-- LogSlowQueriesMillisecs : {2}", 
											 "-- LogSlowTransactionsMillisecs : {3}", 
											 "", 
											 "/*",
											 "",
											 "-- number of transactions logged", 
											 "select count(*)", 
											 "from TransLog_{0}", 
											 "",
											 "-- number of queries logged", 
											 "select count(*)", 
											 "from QueryLog_{0}", 
											 "",
											 "-- Queries out of transaction with too long execution time (slow response time)", 
											 "select duration, a.*", 
											 "from QueryLog_{0} a", 
											 "where duration > {2}  and  idTran is null", 
											 "order by duration desc",
											 "",
											 "-- Queries that return too many rows (affect memory in Web/Application servers)", 
											 "select numRows, a.*", 
											 "from QueryLog_{0} a", 
											 "where numRows > {1}", 
											 "order by numRows desc",
											 "",
											 "-- Queries that return too long memory size (affect memory in Web/Application servers)", 
											 "select totalBytes, numRows, avgRowSize, constRowSize, minRowSize, maxRowSize, a.*", 
											 "from QueryLog_{0} a", 
											 "where totalBytes > {4}", 
											 "order by totalBytes desc",
											 "",
											 "-- Queries in transaction with too long execution time (can generate locks and slow response time)", 
											 "select duration, a.*", 
											 "from QueryLog_{0} a", 
											 "where duration > {2}  and  idTran is not null", 
											 "order by duration desc",
											 "",
											 "-- Queries in transactions with too long time in PrireNor (can generate locks and slow response time)", 
											 "select durBetweenQrysInTran, a.*", 
											 "from QueryLog_{0} a", 
											 "where durBetweenQrysInTran > {2}", 
											 "order by durBetweenQrysInTran desc",
											 "",
											 "-- Queries in transactions and its previous query with too long time in PrireNor (can generate locks and slow response time)", 
											 "select b.durBetweenQrysInTran, b.*", 
											 "from QueryLog_{0} b left outer join (",
											 "\t\tselect crcp.*, cr.durBetweenQrysInTran durBetweenQrysInTranNext", 
											 "\t\tfrom QueryLog_{0} cr  inner join  (", 
											 "\t\t\t\tselect curr.idQuery idQueryCurr, max(prv.idQuery) idQueryPrev", 
											 "\t\t\t\tfrom QueryLog_{0} curr, QueryLog_{0} prv", 
											 "\t\t\t\twhere curr.durBetweenQrysInTran > {2}  and  curr.idQuery > prv.idQuery", 
											 "\t\t\t\tgroup by curr.idQuery",
											 "\t\t\t) crcp  on cr.idQuery = crcp.idQueryCurr", 
											 "\t) c on b.idQuery = c.idQueryPrev",
											 "where c.idQueryPrev is not null  or  b.durBetweenQrysInTran > {2}", 
											 "order by case when c.idQueryPrev is null then b.durBetweenQrysInTran else c.durBetweenQrysInTranNext end desc, b.idQuery asc",
											 "",
											 "-- Transactions with too long execution time (can generate locks and slow response time)", 
											 "select duration, a.*", 
											 "from TransLog_{0} a", 
											 "where duration > {3}", 
											 "order by duration desc",
											 "",
											 "-- All Queries for Transaction with too long execution time (can generate locks and slow response time)", 
											 "select duration, durBetweenQrysInTran, a.*", 
											 "from QueryLog_{0} a", 
											 "where idTran = <idTransaction>", 
											 "order by idQuery asc",
											 "",
											 "-- Queries with errors", 
											 "select hasError, errorText, a.*", 
											 "from QueryLog_{0} a", 
											 "where hasError = 1", 
											 "order by idQuery asc",
											 "",
											 "*/",
											 ""};

			string sSql = String.Join(m_sBreakLine, arrLines);

			string sMessage = "-- Tables for queries log";

			// The suffix is fixed once when the class is initialized, with second resolution, so
			// every schema and insert from this process names the same TransLog_ and QueryLog_
			// tables. Reading the thresholds here also loads them, so the header shows the values
			// used for filtering.
			sSql = String.Format(sSql, m_sTableSuffix, LogHugeResultSetsNumRows, LogSlowQueriesMillisecs, LogSlowTransactionsMillisecs, LogHugeResultSetsBytes);

			// Log Schema
			LogString(sSql, sMessage);
		}

		/// <summary>
		/// Logs query
		/// </summary>
		private static void LogQuery(CQueryLog oQueryLog)
		{
			// Create sql statement to log
			string sStartTime = oQueryLog.StartTime.ToString("yyyy-MM-dd HH:mm:ss.fff", DateTimeFormatInfo.InvariantInfo);
			string sEndTime = oQueryLog.EndTime.ToString("yyyy-MM-dd HH:mm:ss.fff", DateTimeFormatInfo.InvariantInfo);
			// -1 marks a value never set (no result set, no transaction, or the first entry of a
			// transaction) and is written as SQL null.
			string sNumRows = (oQueryLog.NumRows == -1 ? "null" : "" + oQueryLog.NumRows);
			string sIdTransaction = (oQueryLog.IdTransaction == -1 ? "null" : "" + oQueryLog.IdTransaction);
			// A null or empty parameter list or error text is written as null, not as an empty
			// string.
			string sSqlParams = (oQueryLog.SqlParams != null && oQueryLog.SqlParams.Length > 0 ? "'" + oQueryLog.SqlParams + "'" : "null");
			string sDurationBetweenQrysInTran = (oQueryLog.DurationBetweenQrysInTran == -1 ? "null" : "" + oQueryLog.DurationBetweenQrysInTran);
			string sHasError = (oQueryLog.HasError ? "1" : "0");
			string sErrorText = (oQueryLog.ErrorText != null && oQueryLog.ErrorText.Length > 0 ? "'" + oQueryLog.ErrorText + "'" : "null");

			// Without a result set size, both lists collapse to a single comma, e.g.
			// "durBetweenQrysInTran , hasError". This keeps the column and value counts equal.
			string sTotBytesFields = ",";
			string sTotBytesValues = ",";
			if (oQueryLog.ResultSetSize != null)
			{
				sTotBytesFields = ", totalBytes, avgRowSize, constRowSize, minRowSize, maxRowSize,";
				sTotBytesValues = string.Format(", {0}, {1}, {2}, {3}, {4},", 
					oQueryLog.ResultSetSize.TotalBytesSize, 
					oQueryLog.ResultSetSize.AvgRowBytesSize, 
					oQueryLog.ResultSetSize.ConstRowBytesSize, 
					oQueryLog.ResultSetSize.MinRowBytesSize,
					oQueryLog.ResultSetSize.MaxRowBytesSize);
			}

			// Dates are written as yyyy-MM-dd HH:mm:ss.fff, the form convert style 121 reads. Text
			// is put inside quotes without further escaping because CQueryLog has already doubled
			// its quotes. Each statement ends with go so it runs as its own batch.
			string sSql = string.Format("insert into QueryLog_{1} (idQuery, idTran, sqlText, sqlParams, callStack, startTime, endTime, duration, numRows, durBetweenQrysInTran {12} hasError, errorText) {0}   values ({2}, {3}, {0}{0}'{4}', {0}{0}{5}, {0}{0}'{6}', {0}{0}convert(datetime, '{7}', 121), {0}convert(datetime, '{8}', 121), {0}{9}, {10}, {11} {13} {14}, {15}){0}go{0}", 
				m_sBreakLine, m_sTableSuffix, oQueryLog.IdQuery, sIdTransaction, oQueryLog.SqlQuery, sSqlParams, oQueryLog.CallStack, sStartTime, sEndTime, oQueryLog.Duration, sNumRows, sDurationBetweenQrysInTran, sTotBytesFields, sTotBytesValues, sHasError, sErrorText);

			// Build a message
			string sMessage = string.Empty;
			// Each line is added only for a limit actually reached. A query logged only for being
			// in a transaction or for failing gets an empty message.
			if (oQueryLog.Duration >= LogSlowQueriesMillisecs)
			{
				sMessage += string.Format("-- This query has long execution time: {0} millisecs{1}", oQueryLog.Duration, m_sBreakLine);
			}
			if (oQueryLog.NumRows >= LogHugeResultSetsNumRows)
			{
				sMessage += string.Format("-- This query has returned too many rows: {0}{1}", oQueryLog.NumRows, m_sBreakLine);
			}
			if (oQueryLog.ResultSetSize != null && oQueryLog.ResultSetSize.TotalBytesSize >= LogHugeResultSetsBytes )
			{
				sMessage += string.Format("-- This query has returned too long memory size: {0} bytes{1}", oQueryLog.ResultSetSize.TotalBytesSize, m_sBreakLine);
			}

			// Log message and sql statement
			LogString(sSql, sMessage);
		}

		/// <summary>
		/// Logs transaction and queries
		/// </summary>
		private static void LogTransactionQueries(CTransactionLog oTransactionLog)
		{
			// Set last query time for transaction
			oTransactionLog.EndTime = oTransactionLog.LastQuery.EndTime;

			// Flags that indicate if data should be logged
			bool bLongExecutionTime = (oTransactionLog.Duration >= LogSlowTransactionsMillisecs);

			// Log transaction if needed
			if (bLongExecutionTime)
			{
				// The transaction's end was just set from its last entry, normally the commit,
				// rollback or end entry added by the caller, so at least one entry must exist. Its
				// row is written only when the whole transaction is slow.
				LogTransaction(oTransactionLog);
			}

			// Log queries necessary
			foreach(CQueryLog oQueryLog in oTransactionLog.TransactionQueries)
			{
				// Logic to determine if query should be logged
				if (bLongExecutionTime ||
					oQueryLog.Duration >= LogSlowQueriesMillisecs ||
					oQueryLog.NumRows >= LogHugeResultSetsNumRows ||
					oQueryLog.HasError)
				{
					// A slow transaction writes every entry. Otherwise only entries that are slow,
					// return many rows or failed are written, and result set bytes are not checked
					// here. The transaction is disposed after this loop.
					LogQuery(oQueryLog);
				}
			}

			// Dispose current transaction, it won't be used again
			oTransactionLog.Dispose();
		}

		/// <summary>
		/// Logs a transaction
		/// </summary>
		private static void LogTransaction(CTransactionLog oTransactionLog)
		{
			CTransactionLog oThLog = oTransactionLog;

			// Create sql statement to log
			string sStartTime = oThLog.StartTime.ToString("yyyy-MM-dd HH:mm:ss.fff", DateTimeFormatInfo.InvariantInfo);
			string sEndTime = oThLog.EndTime.ToString("yyyy-MM-dd HH:mm:ss.fff", DateTimeFormatInfo.InvariantInfo);
			string sEndWithRollback = (oThLog.EndWithRollback ? "1" : "0");

			// numSqlQueries counts every entry, including the markers: a begin, three queries and
			// a commit give 5. durationDB plus durationApp need not equal duration, because the
			// time before the first entry starts falls in neither.
			string sSql = String.Format("insert into TransLog_{1} (idTran, startTime, endTime, numSqlQueries, duration, durationDB, durationApp, endWithRollback) {0}   values ({2}, convert(datetime, '{3}', 121), convert(datetime, '{4}', 121), {5}, {6}, {7}, {8}, {9}){0}go{0}", 
				m_sBreakLine, m_sTableSuffix, oThLog.IdTransaction, sStartTime, sEndTime, oThLog.TransactionQueries.Count, oThLog.Duration, oThLog.DurationDB, oThLog.DurationApp, sEndWithRollback);

			// Build a message
			string sMessage = string.Empty;
			// This is only reached when the limit has been met, so the message is always added.
			if (oThLog.Duration >= LogSlowTransactionsMillisecs)
			{
				sMessage += string.Format("-- This transaction has long execution time: {0} millisecs{1}", oThLog.Duration, m_sBreakLine);
			}

			// Log message and sql statement
			LogString(sSql, sMessage);
		}

		/// <summary>
		/// Logs a SQL string with a descriptive message
		/// </summary>
		public static void LogString(string sLog, string sMessage)
		{
			StringBuilder sbLog = new StringBuilder();

			sbLog.Append(m_sBreakLine);
			sbLog.Append(m_sBreakLine);
			sbLog.Append(m_sBreakLine);
			sbLog.Append(m_sBreakLine);
			sbLog.Append("-----------------------------------------------------------------------");
			sbLog.Append(m_sBreakLine);
			// Every header line starts with --, so the block is a SQL comment in front of the
			// statement. An empty message gives a bare "-- " line.
			if (!sMessage.StartsWith("--"))
			{
				sbLog.Append("-- ");
			}
			sbLog.Append(sMessage);
			sbLog.Append(m_sBreakLine);
			sbLog.Append("-- ");
			// This is the time of writing, not of the query, which may have ended well before if
			// it waited in a transaction.
			sbLog.Append(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff", DateTimeFormatInfo.InvariantInfo));
			sbLog.Append(m_sBreakLine);

			// Write the line
			CLog.Write((IDataProvider)null, false, sbLog.ToString(), sLog);
		}

		/// <summary>
		/// Returns a string containing the current list of parameters and its values
		/// </summary>
		private static string GetParameters(IDataProvider oProv)
		{
			// This stays null when the provider has no parameters, and reaches the log as SQL
			// null.
			string sParams = null;

			// Add parameters and values
			if (oProv.Parameters != null && oProv.Parameters.Count > 0)
			{
				StringBuilder sbParams = new StringBuilder();
				foreach (IParameter oParam in oProv.Parameters)
				{
					// Add parameter
					sbParams.Append(oParam.ParameterName);
					sbParams.Append(" : ");

					// Add value
					if (oParam.Type != EDataType.Image	&&	oParam.Type != EDataType.Binary)
					{
						sbParams.Append(GetValueAsDbString(oParam.Value));
					}
					else
					{
						// Special case for values of type image or binary
						sbParams.Append("BINARY DATA (");
						// Binary values are logged only as the length of their literal text. A
						// 4-byte byte[] gives "0x" plus 8 hex digits, so 10.
						sbParams.Append(GetValueAsDbString(oParam.Value).Length);
						sbParams.Append(" bytes)");
					}
					sbParams.Append(m_sBreakLine);
				}
				sParams = sbParams.ToString();
			}
			return sParams;
		}

		/// <summary>
		/// Returns the value formatted as a database literal
		/// </summary>
		private static string GetValueAsDbString(object oValue)
		{
			string sValue = null;

			// Both null and DBNull become the unquoted literal null.
			if (oValue == null || oValue.Equals(DBNull.Value))
			{
				sValue = "null";
			}
			else
			{
				Type oType = oValue.GetType();
				// Types are matched exactly, so enums, Char and other types fall through to
				// ToString without quotes.
				if (oType.Equals(typeof(Byte))	||	oType.Equals(typeof(SByte))		||
					oType.Equals(typeof(Int16))	||	oType.Equals(typeof(Int32))		||	oType.Equals(typeof(Int64))		||
					oType.Equals(typeof(UInt16)) ||	oType.Equals(typeof(UInt32))	||	oType.Equals(typeof(UInt64))		)
				{
					sValue = oValue.ToString();
				}
				else if (oType.Equals(typeof(Decimal)) ||	oType.Equals(typeof(Double))	||	oType.Equals(typeof(Single)))
				{
					// The invariant culture keeps '.' as the decimal separator, e.g. 1.5 rather
					// than 1,5.
					sValue = System.Convert.ToString(oValue,NumberFormatInfo.InvariantInfo);
				}
				else if (oType.Equals(typeof(String)))
				{
					// Quotes are doubled, so it's becomes 'it''s'. CQueryLog doubles them again
					// when storing the list, and the insert literal reads back as this text.
					sValue = "'" + oValue.ToString().Replace("'", "''") + "'";
				}
				else if (oType.Equals(typeof(Boolean)))
				{
					bool bBoolean = (bool)oValue;
					sValue = (bBoolean ? "1" : "0");
				}
				else if (oType.Equals(typeof(DateTime)))
				{
					DateTime dDateTime = (DateTime)oValue;
					// This is the compact yyyyMMdd form, which SQL Server reads the same under any
					// date format setting.
					sValue = "'" + dDateTime.ToString("yyyyMMdd HH:mm:ss.fff", DateTimeFormatInfo.InvariantInfo) + "'";
				}
				else if (oType.Equals(typeof(Guid)))
				{
					sValue = "'{" + oValue.ToString().ToUpper() + "}'";
				}
				else if (oType.Equals(typeof(byte[])))
				{
					byte[] arrBytes = (byte[])oValue;
					// BitConverter gives 0A-FF, and removing the dashes gives 0x0AFF.
					sValue = "0x" + BitConverter.ToString(arrBytes).Replace("-", string.Empty);
				}
				else
				{
					// Use ToString as default
					sValue = oValue.ToString();
				}
			}

			return sValue;
		}
	}
}
