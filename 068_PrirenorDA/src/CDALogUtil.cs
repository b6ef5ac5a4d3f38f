using System;
using System.Text;
using System.Globalization;
using System.Data;
using Prirenor.UtilCommon;
using Prirenor.DA.Defs;
using Prirenor.Settings;

namespace Prirenor.DA
{
	/// <summary>
	/// Utility class to log queries to database to analyze performance problems.
	/// It generates a text in Data Acces Layer log and it can be executed to generate log tables in database.
	/// </summary>
	public class CDALogUtil
	{
        #region Configuration params

        /// <summary>
		/// Indicates if queries must be logged or not.
		/// Value is loaded from attribute in file Prirenor Server.Settings
		/// </summary>
		public static bool LogDAQueries
		{
			get
			{
				if (m_bLogDAQueriesUnLoaded)
				{
					if (CSettingsFactory.Settings["LogDAQueries"] != null)
					{
						// A value Convert.ToBoolean cannot parse throws here before the loaded
						// flag is cleared, so every later read retries and throws again.
						m_bLogDAQueries = Convert.ToBoolean(CSettingsFactory.Settings["LogDAQueries"]);
					}
					// Marked loaded before the schema script is written, so a failure while
					// writing it is not retried on later reads.
					m_bLogDAQueriesUnLoaded = false;
                    
                    // Log Tables Schema script if the log is activated
					if (m_bLogDAQueries)
					{
						// The table script is written at most once per process, on the first read
						// that finds logging on.
						LogTablesSchema();
					}
				}
				return m_bLogDAQueries;
			}
		}		
		
		/// <summary>
		/// Number of rows to consider  a DataSet is too huge to cache
		/// Value is loaded from attribute in file Prirenor Server.Settings
		/// </summary>
		public static int LogHugeResultSetsNumRows
		{
			get 
			{
				if (m_bLogHugeResultSetsNumRowsUnLoaded)
				{
					if (CSettingsFactory.Settings["LogHugeResultSetsNumRows"] != null)
					{
						// Without the setting the default of 500 rows stays.
						m_iLogHugeResultSetsNumRows = Convert.ToInt32(CSettingsFactory.Settings["LogHugeResultSetsNumRows"]);
					}
					m_bLogHugeResultSetsNumRowsUnLoaded = false;
				}
				return m_iLogHugeResultSetsNumRows;
			}
		}		

		/// <summary>
		/// When database returns a number of bytes(in a DataSet) equal or greater than this value then
		/// we must consider that it can produce high memory usage in Web/Application Servers
		/// Value is loaded from attribute in file Prirenor Server.Settings
		/// </summary>
		public static int LogHugeResultSetsBytes
		{
			get 
			{
				if (m_bLogHugeResultSetsBytesUnLoaded)
				{
					if (CSettingsFactory.Settings["LogHugeResultSetsBytes"] != null)
					{
						// Without the setting the default of 10000 bytes stays.
						m_iLogHugeResultSetsBytes = Convert.ToInt32(CSettingsFactory.Settings["LogHugeResultSetsBytes"]);
					}
					m_bLogHugeResultSetsBytesUnLoaded = false;
				}
				return m_iLogHugeResultSetsBytes;
			}
		}		
		
		/// <summary>
		/// Query execution time equal or greater than this time will be considered as a SLOW query time
		/// Value is loaded from attribute in file Prirenor Server.Settings
		/// </summary>
		public static int LogSlowQueriesMillisecs
		{
			get 
			{
				if (m_bLogSlowQueriesMillisecsUnLoaded)
				{
					if (CSettingsFactory.Settings["LogSlowQueriesMillisecs"] != null)
					{
						// Without the setting the default of 1000 milliseconds stays.
						m_iLogSlowQueriesMillisecs = Convert.ToInt32(CSettingsFactory.Settings["LogSlowQueriesMillisecs"]);
					}
					m_bLogSlowQueriesMillisecsUnLoaded = false;
				}
				return m_iLogSlowQueriesMillisecs;
			}
		}

		/// <summary>
		/// Transaction execution time equal or greater than this time will be considered as a SLOW transaction time
		/// Value is loaded from attribute in file Prirenor Server.Settings
		/// </summary>
		public static int LogSlowTransactionsMillisecs
		{
			get 
			{
				if (m_bLogSlowTransactionsMillisecsUnLoaded)
				{
					if (CSettingsFactory.Settings["LogSlowTransactionsMillisecs"] != null)
					{
						// Without the setting the default of 1000 milliseconds stays.
						m_iLogSlowTransactionsMillisecs = Convert.ToInt32(CSettingsFactory.Settings["LogSlowTransactionsMillisecs"]);
					}
					m_bLogSlowTransactionsMillisecsUnLoaded = false;
				}
				return m_iLogSlowTransactionsMillisecs;
			}
		}

		#endregion Configuration params

		#region Transaction Logs

		/// <summary>
		/// Log a Transaction Begin
		/// </summary>
		/// <param name="oTransactionLog"></param>
		/// <param name="oQueryLog"></param>
		public static void LogBeginTransaction(CTransactionLog oTransactionLog, CQueryLog oQueryLog)
		{
			// A pseudo-query marker with no parameters, always added to the transaction list
			// whatever its duration, so it is counted in numSqlQueries.
			LogExecuteQuery("BeginTransaction", null, oQueryLog, true, oTransactionLog);
		}
		
		/// <summary>
		/// Log a Start Reused Connection
		/// </summary>
		/// <param name="oTransactionLog"></param>
		/// <param name="oQueryLog"></param>
		public static void LogStartReusedConnection(CTransactionLog oTransactionLog, CQueryLog oQueryLog)
		{
			LogExecuteQuery("StartReusedConnection", null, oQueryLog, true, oTransactionLog);
		}

		/// <summary>
		/// Log a transaction execution and all queries inside that transaction
		/// </summary>
		/// <param name="oQueryLog"></param>
		/// <param name="oTransactionLog"></param>
		public static void LogCommit(CQueryLog oQueryLog, CTransactionLog oTransactionLog)
		{
			// The marker is added before the flush so it becomes LastQuery, whose EndTime closes
			// the transaction.
			LogExecuteQuery("Commit", null, oQueryLog, true, oTransactionLog);
			LogTransactionQueries(oTransactionLog);
		}

		/// <summary>
		/// Log a transaction execution and all queries inside that transaction
		/// </summary>
		/// <param name="oQueryLog"></param>
		/// <param name="oTransactionLog"></param>
		public static void LogRollback(CQueryLog oQueryLog, CTransactionLog oTransactionLog)
		{
			// Set before the flush because LogTransaction reads it when building the insert.
			oTransactionLog.EndWithRollback = true;
			LogExecuteQuery("Rollback", null, oQueryLog, true, oTransactionLog);
			LogTransactionQueries(oTransactionLog);
		}
		
		/// <summary>
		/// Log a End Reused Connection
		/// </summary>
		/// <param name="oQueryLog"></param>
		/// <param name="oTransactionLog"></param>
		public static void LogEndReusedConnection(CQueryLog oQueryLog, CTransactionLog oTransactionLog)
		{
			LogExecuteQuery("EndReusedConnection", null, oQueryLog, true, oTransactionLog);
			LogTransactionQueries(oTransactionLog);
		}

		/// <summary>
		/// Log a Transaction Begin with error
		/// </summary>
		/// <param name="oTransactionLog"></param>
		/// <param name="oQueryLog"></param>
		/// <param name="ex"></param>
		public static void LogBeginTransactionError(CTransactionLog oTransactionLog, CQueryLog oQueryLog, Exception ex)
		{
			LogError("BeginTransaction", null, oQueryLog, ex, true, oTransactionLog);
		}
		
		/// <summary>
		/// Log a Start Reused Connection with error
		/// </summary>
		/// <param name="oTransactionLog"></param>
		/// <param name="oQueryLog"></param>
		/// <param name="ex"></param>
		public static void LogStartReusedConnectionError(CTransactionLog oTransactionLog, CQueryLog oQueryLog, Exception ex)
		{
			LogError("StartReusedConnection", null, oQueryLog, ex, true, oTransactionLog);
		}

		/// <summary>
		/// Log a transaction execution and all queries inside that transaction
		/// </summary>
		/// <param name="oQueryLog"></param>
		/// <param name="oTransactionLog"></param>
		/// <param name="ex"></param>
		public static void LogCommitError(CQueryLog oQueryLog, CTransactionLog oTransactionLog, Exception ex)
		{
			LogError("Commit", null, oQueryLog, ex, true, oTransactionLog);
			LogTransactionQueries(oTransactionLog);
		}

		/// <summary>
		/// Log a transaction execution and all queries inside that transaction
		/// </summary>
		/// <param name="oQueryLog"></param>
		/// <param name="oTransactionLog"></param>
		/// <param name="ex"></param>
		public static void LogRollbackError(CQueryLog oQueryLog, CTransactionLog oTransactionLog, Exception ex)
		{
			// Set before the flush because LogTransaction reads it when building the insert.
			oTransactionLog.EndWithRollback = true;
			LogError("Rollback", null, oQueryLog, ex, true, oTransactionLog);
			LogTransactionQueries(oTransactionLog);
		}
		
		/// <summary>
		/// Log a End Reused Connection
		/// </summary>
		/// <param name="oQueryLog"></param>
		/// <param name="oTransactionLog"></param>
		/// <param name="ex"></param>
		public static void LogEndReusedConnectionError(CQueryLog oQueryLog, CTransactionLog oTransactionLog, Exception ex)
		{
			LogError("EndReusedConnection", null, oQueryLog, ex, true, oTransactionLog);
			LogTransactionQueries(oTransactionLog);
		}

		#endregion

		#region Query Logs

		/// <summary>
		/// Log a query execution with resultset returned
		/// </summary>
		/// <param name="oDs"></param>
		/// <param name="sTableName"></param>
		/// <param name="sQuery"></param>
		/// <param name="oProv"></param>
		/// <param name="oQueryLog"></param>
		/// <param name="oTransactionLog"></param>
		public static void LogResultSet(DataSet oDs, string sTableName, string sQuery, IDataProvider oProv, CQueryLog oQueryLog, CTransactionLog oTransactionLog)
		{
			// Setting EndTime recomputes Duration, which the slow test below reads, so it must
			// come first.
			oQueryLog.EndTime = DateTime.Now;
			int iNumRows = -1;
			CResultSetSize oRsSize = null;
			// A DataSet without a table of that name leaves rows at -1 and size at null, and
			// LogQuery writes both as null.
			if (oDs != null && oDs.Tables[sTableName] != null)
			{
				iNumRows = oDs.Tables[sTableName].Rows.Count;
				oRsSize = new CResultSetSize(oDs.Tables[sTableName]);
			}

			bool bSlowQuery = oQueryLog.Duration >= LogSlowQueriesMillisecs;
			// Rows count as huge at the threshold itself, bytes only above it. With the defaults,
			// 500 rows is huge and exactly 10000 bytes is not. The -1 row count never reaches a
			// non-negative threshold.
			bool bHugeQuery = (iNumRows >= LogHugeResultSetsNumRows) || (oRsSize != null && oRsSize.TotalBytesSize > LogHugeResultSetsBytes); 
			// Inside a transaction every query is kept whatever its duration, because whether to
			// write it is decided only when the transaction ends and its total time is known.
			if (bSlowQuery || bHugeQuery || oProv.InTransaction || oQueryLog.HasError)
			{
				// Quotes are escaped and the call stack captured only for queries that are kept.
				oQueryLog.SetQueryData(sQuery, GetParameters(oProv), UtilCommons.GetCurrentCallStack(), iNumRows, oRsSize);
				if (oProv.InTransaction)
				{
					// Buffered rather than written now; LogTransactionQueries writes it when the
					// transaction ends.
					oTransactionLog.AddQueryLog(oQueryLog);
				}
				else
				{
					LogQuery(oQueryLog);
				}
			}
		}
		
		/// <summary>
		/// Log a query execution without resultset returned
		/// </summary>
		/// <param name="sQuery"></param>
		/// <param name="oProv"></param>
		/// <param name="oQueryLog"></param>
		/// <param name="oTransactionLog"></param>
		public static void LogExecuteQuery(string sQuery, IDataProvider oProv, CQueryLog oQueryLog, CTransactionLog oTransactionLog)
		{
			// oProv must not be null; both GetParameters and InTransaction dereference it.
			LogExecuteQuery(sQuery, GetParameters(oProv), oQueryLog, oProv.InTransaction, oTransactionLog);
		}

		/// <summary>
		/// Log a query execution without resultset returned
		/// </summary>
		/// <param name="sQuery"></param>
		/// <param name="sSqlParams"></param>
		/// <param name="oQueryLog"></param>
		/// <param name="bInTransaction"></param>
		/// <param name="oTransactionLog"></param>
		private static void LogExecuteQuery(string sQuery, string sSqlParams, CQueryLog oQueryLog, bool bInTransaction, CTransactionLog oTransactionLog)
		{
			oQueryLog.EndTime = DateTime.Now;
			bool bSlowQuery = oQueryLog.Duration >= LogSlowQueriesMillisecs;
			// Without a result set only slowness, a transaction or an error can make a query worth
			// logging.
			if (bSlowQuery || bInTransaction || oQueryLog.HasError)
			{
				// -1 and null mean no result set, so LogQuery writes numRows as null and omits the
				// size columns.
				oQueryLog.SetQueryData(sQuery, sSqlParams, UtilCommons.GetCurrentCallStack(), -1, null);
				if (bInTransaction)
				{
					oTransactionLog.AddQueryLog(oQueryLog);
				}
				else
				{
					LogQuery(oQueryLog);
				}
			}
		}
		
		/// <summary>
		/// Log a query execution error
		/// </summary>
		/// <param name="sQuery"></param>
		/// <param name="oProv"></param>
		/// <param name="oQueryLog"></param>
		/// <param name="ex"></param>
		/// <param name="oTransactionLog"></param>
		public static void LogError(string sQuery, IDataProvider oProv, CQueryLog oQueryLog, Exception ex, CTransactionLog oTransactionLog)
		{
			// oProv must not be null; both GetParameters and InTransaction dereference it.
			LogError(sQuery, GetParameters(oProv), oQueryLog, ex, oProv.InTransaction, oTransactionLog);
		}
		
		/// <summary>
		/// Log a query execution error
		/// </summary>
		/// <param name="sQuery"></param>
		/// <param name="sSqlParams"></param>
		/// <param name="oQueryLog"></param>
		/// <param name="ex"></param>
		/// <param name="bInTransaction"></param>
		/// <param name="oTransactionLog"></param>
		public static void LogError(string sQuery, string sSqlParams, CQueryLog oQueryLog, Exception ex, bool bInTransaction, CTransactionLog oTransactionLog)
		{
			// Error data is set first so HasError is already true when LogExecuteQuery decides,
			// which makes every failed query logged whatever its duration.
			oQueryLog.SetErrorData(ex);
			LogExecuteQuery(sQuery, sSqlParams, oQueryLog, bInTransaction, oTransactionLog);
		}

		#endregion Query Logs
		
		#region private attributes
		
		private static bool m_bLogDAQueries;
		private static bool m_bLogDAQueriesUnLoaded = true;
		private static bool m_bLogHugeResultSetsNumRowsUnLoaded = true;
		private static int m_iLogHugeResultSetsNumRows = 500;
		private static bool m_bLogHugeResultSetsBytesUnLoaded = true;
		private static int m_iLogHugeResultSetsBytes = 10000;
		private static bool m_bLogSlowQueriesMillisecsUnLoaded = true;
		private static int m_iLogSlowQueriesMillisecs = 1000;
		private static bool m_bLogSlowTransactionsMillisecsUnLoaded = true;
		private static int m_iLogSlowTransactionsMillisecs = 1000;
		private const string m_sBreakLine = "\r\n";
		/// <summary>
		/// Fixed once per process by the static initializer, so every script of one run targets the
		/// same TransLog_ and QueryLog_ tables, and each run creates new ones.
		/// </summary>
		private static string m_sTableSuffix = DateTime.Now.ToString("yyyyMMdd_HHmmss", DateTimeFormatInfo.InvariantInfo);
		
		#endregion
		#region Private methods
		/// <summary>
		/// Log tables Schemas
		/// </summary>
		private static void LogTablesSchema()
		{
			// Placeholders: {0} table suffix, {1} row threshold, {2} slow-query milliseconds, {3}
			// slow-transaction milliseconds, {4} byte threshold, in the order of the string.Format
			// call below. A literal brace added here must be doubled. The analysis queries sit
			// inside a block comment, so running the script only creates the tables.
			string[] asDataRows = 
				{
					"",
					"-- Table to log transactions",
					"create table TransLog_{0}",
					"(",
					"	idTran int primary key clustered,",
					"	startTime datetime null, ",
					"	endTime datetime null, ",
					"	numSqlQueries integer null,",
					"	duration integer null, -- milliseconds",
					"	durationDB integer null, -- milliseconds",
					"	durationApp integer null, -- milliseconds",
					"	endWithRollback bit null",
					")",
					"go",
					"",
					"-- Table to log Queries",
					"create table QueryLog_{0}",
					"(",
					"	idQuery int primary key clustered,",
					"	idTran int null,",
					"	sqlText text null, ",
					"	sqlParams text null,",
					"	callStack text null, ",
					"	startTime datetime null, ",
					"	endTime datetime null, ",
					"	duration integer null, -- milliseconds",
					"	numRows integer null,",
					"	durBetweenQrysInTran integer null, -- milliseconds",
					"	totalBytes integer null,",
					"	avgRowSize integer null,",
					"	constRowSize integer null,",
					"	minRowSize integer null,",
					"	maxRowSize integer null,",
					"	hasError bit null,",
					"	errorText varchar(8000) null",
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
					"		select crcp.*, cr.durBetweenQrysInTran durBetweenQrysInTranNext",
					"		from QueryLog_{0} cr  inner join  (",
					"				select curr.idQuery idQueryCurr, max(prv.idQuery) idQueryPrev",
					"				from QueryLog_{0} curr, QueryLog_{0} prv",
					"				where curr.durBetweenQrysInTran > {2}  and  curr.idQuery > prv.idQuery",
					"				group by curr.idQuery",					
					"			) crcp  on cr.idQuery = crcp.idQueryCurr",			
					"	) c on b.idQuery = c.idQueryPrev",					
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
					""
				};

			// Each "go" batch separator must stand on its own line for SQL Server tools to split
			// batches.
			string sDataRows = string.Join(m_sBreakLine, asDataRows);
			string sTitle = "-- Tables for queries log";
			LogString(string.Format(sDataRows, m_sTableSuffix, LogHugeResultSetsNumRows, LogSlowQueriesMillisecs, LogSlowTransactionsMillisecs, LogHugeResultSetsBytes), sTitle);
		}
		
		/// <summary>
		/// Log a query
		/// </summary>
		/// <param name="oQueryLog"></param>
		private static void LogQuery(CQueryLog oQueryLog)
		{
			// This format matches SQL Server convert style 121 used in the insert. The invariant
			// culture keeps the separators fixed.
			string sStartTime = oQueryLog.StartTime.ToString("yyyy-MM-dd HH:mm:ss.fff", DateTimeFormatInfo.InvariantInfo);
			string sEndTime = oQueryLog.EndTime.ToString("yyyy-MM-dd HH:mm:ss.fff", DateTimeFormatInfo.InvariantInfo);
			string sNumRows = (oQueryLog.NumRows != -1)? oQueryLog.NumRows.ToString() : "null";
			string sIdTran = (oQueryLog.IdTransaction != -1)? oQueryLog.IdTransaction.ToString() : "null";
			// The text was already quote-escaped in SetQueryData and is only wrapped here. An
			// empty string is written as null.
			string sSqlParams = (oQueryLog.SqlParams != null && oQueryLog.SqlParams.Length > 0)? "'" + oQueryLog.SqlParams + "'" : "null";
			string sDurBetweenQtsInTran = (oQueryLog.DurationBetweenQrysInTran != -1)? oQueryLog.DurationBetweenQrysInTran.ToString() : "null";
			string sHasError = (oQueryLog.HasError)? "1" : "0";
			string sErrorText = (oQueryLog.ErrorText != null && oQueryLog.ErrorText.Length > 0)? "'" + oQueryLog.ErrorText + "'" : "null";

			// Both branches end with a comma so durBetweenQrysInTran and hasError stay separated.
			// Without size data the column list reads "durBetweenQrysInTran , hasError".
			string sExtraFields = ",";
			string sExtraParams = ",";
			if (oQueryLog.ResultSetSize != null)
			{
				sExtraFields = ", totalBytes, avgRowSize, constRowSize, minRowSize, maxRowSize,";
				sExtraParams = string.Format(", {0}, {1}, {2}, {3}, {4},", 
					oQueryLog.ResultSetSize.TotalBytesSize,
					oQueryLog.ResultSetSize.AvgRowBytesSize,
					oQueryLog.ResultSetSize.ConstRowBytesSize,
					oQueryLog.ResultSetSize.MinRowBytesSize,
					oQueryLog.ResultSetSize.MaxRowBytesSize);
			}

			// SqlQuery and CallStack are escaped in SetQueryData and only quoted here.
			string sQryLog = string.Format(
				"insert into QueryLog_{1} (idQuery, idTran, sqlText, sqlParams, callStack, startTime, endTime, duration, numRows, durBetweenQrysInTran {12} hasError, errorText) {0}" +
				"   values ({2}, {3}, {0}{0}'{4}', {0}{0}{5}, {0}{0}'{6}', {0}{0}convert(datetime, '{7}', 121), {0}convert(datetime, '{8}', 121), {0}{9}, {10}, {11} {13} {14}, {15}){0}go{0}", 
					m_sBreakLine, m_sTableSuffix,
					oQueryLog.IdQuery, sIdTran, oQueryLog.SqlQuery, sSqlParams, oQueryLog.CallStack, sStartTime, sEndTime, oQueryLog.Duration, 
					sNumRows, sDurBetweenQtsInTran, sExtraFields, sExtraParams, sHasError, sErrorText);
	
			// The title lists every threshold crossed. It stays empty for a query written only
			// because its transaction was slow.
			string sTitle = string.Empty;
			if (oQueryLog.Duration >= LogSlowQueriesMillisecs)
			{
				sTitle += string.Format("-- This query has long execution time: {0} millisecs{1}", oQueryLog.Duration, m_sBreakLine);
			}

			if (oQueryLog.NumRows >= LogHugeResultSetsNumRows)
			{
				sTitle += string.Format("-- This query has returned too many rows: {0}{1}", oQueryLog.NumRows, m_sBreakLine);
			}

			if (oQueryLog.ResultSetSize != null && oQueryLog.ResultSetSize.TotalBytesSize >= LogHugeResultSetsBytes)
			{
				sTitle += string.Format("-- This query has returned too long memory size: {0} bytes{1}", oQueryLog.ResultSetSize.TotalBytesSize, m_sBreakLine);
			}
		
			LogString(sQryLog, sTitle);
		}
		
		/// <summary>
		/// Log transaction and all queries inside that transaction
		/// </summary>
		/// <param name="oTransactionLog"></param>
		private static void LogTransactionQueries(CTransactionLog oTransactionLog)
		{
			// The end time comes from the last recorded entry, which every shown caller has just
			// added as the Commit, Rollback or EndReusedConnection marker. So the list is never
			// empty here, and the transaction runs from construction to the end of that marker.
			oTransactionLog.EndTime = oTransactionLog.LastQuery.EndTime;

			// A slow transaction writes its own row plus every query in it. Otherwise only queries
			// that are slow, have too many rows or failed are written. The byte-size threshold
			// plays no part in this filter.
			bool bSlowTransaction = oTransactionLog.Duration >= LogSlowTransactionsMillisecs;
			if (bSlowTransaction)
			{
				LogTransaction(oTransactionLog);
			}

			foreach (CQueryLog oQueryLog in oTransactionLog.TransactionQueries)
			{
				if (bSlowTransaction || oQueryLog.Duration >= LogSlowQueriesMillisecs || oQueryLog.NumRows >= LogHugeResultSetsNumRows || oQueryLog.HasError)
				{
					LogQuery(oQueryLog);
				}
			}

			// After this the query list is null, so the transaction object must not be passed to
			// AddQueryLog again.
			oTransactionLog.Dispose();
		}
		
		/// <summary>
		/// Log transaction
		/// </summary>
		/// <param name="oTransactionLog"></param>
		private static void LogTransaction(CTransactionLog oTransactionLog)
		{
			CTransactionLog oTran = oTransactionLog;
			string sStartTime = oTran.StartTime.ToString("yyyy-MM-dd HH:mm:ss.fff", DateTimeFormatInfo.InvariantInfo);
			string sEndTime = oTran.EndTime.ToString("yyyy-MM-dd HH:mm:ss.fff", DateTimeFormatInfo.InvariantInfo);
			string sEndRollback = (oTran.EndWithRollback)? "1" : "0";

			// numSqlQueries includes the BeginTransaction and end marker entries.
			string sTranLog = string.Format(
				"insert into TransLog_{1} (idTran, startTime, endTime, numSqlQueries, duration, durationDB, durationApp, endWithRollback) {0}" +
				"   values ({2}, convert(datetime, '{3}', 121), convert(datetime, '{4}', 121), {5}, {6}, {7}, {8}, {9}){0}go{0}", 
					m_sBreakLine, m_sTableSuffix,
					oTran.IdTransaction, sStartTime, sEndTime, oTran.TransactionQueries.Count, 
					oTran.Duration, oTran.DurationDB, oTran.DurationApp, sEndRollback);

			string sTitle = string.Empty;
			if (oTran.Duration >= LogSlowTransactionsMillisecs)
			{
				sTitle += string.Format("-- This transaction has long execution time: {0} millisecs{1}", oTran.Duration, m_sBreakLine);
			}
		
			LogString(sTranLog, sTitle);
		}
		
		/// <summary>
		/// Write a string with Title to Log
		/// </summary>
		/// <param name="sLog"></param>
		/// <param name="sMessage"></param>
		public static void LogString(string sLog, string sMessage)
		{
			// Blank lines and a dashed rule separate entries. The title and timestamp are forced
			// into SQL comments, so the log text stays runnable as a script.
			StringBuilder sb = new StringBuilder();
			sb.Append(m_sBreakLine);
			sb.Append(m_sBreakLine);
			sb.Append(m_sBreakLine);
			sb.Append(m_sBreakLine);
			sb.Append("-----------------------------------------------------------------------");
			sb.Append(m_sBreakLine);
			// sMessage must not be null; callers pass string.Empty when there is no title.
			if (!sMessage.StartsWith("--"))
			{
				sb.Append("-- ");
			}
			sb.Append(sMessage);
			sb.Append(m_sBreakLine);
			sb.Append("-- ");
			sb.Append(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff", DateTimeFormatInfo.InvariantInfo));
			sb.Append(m_sBreakLine);
			CLog.Write(null, false, sb.ToString(), sLog);
		}
		
		/// <summary>
		/// Converts parameters to string
		/// </summary>
		/// <param name="oProv"></param>
		/// <returns></returns>
		private static string GetParameters(IDataProvider oProv)
		{
			// Null when there are no parameters, which LogQuery writes as SQL null.
			string sParams = null;
			if (oProv.Parameters != null && oProv.Parameters.Count > 0)
			{
				StringBuilder sbParams = new StringBuilder();
				foreach (IParameter oParam in oProv.Parameters)
				{
					sbParams.Append(oParam.ParameterName);
					sbParams.Append(" : ");
					// For binary and image parameters only a length is written, not the content.
					if (oParam.Type != EDataType.Binary && oParam.Type != EDataType.Image)
					{
						sbParams.Append(GetValueAsDbString(oParam.Value));
					}
					else
					{
						sbParams.Append("BINARY DATA (");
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
        /// Converts an object into a string with a correct format to be evaluated at database
        /// </summary>
        /// <param name="oValue"></param>
        /// <returns></returns>
		private static string GetValueAsDbString(object oValue)
		{
			string sSqlString = null;

			// DBNull
			if (oValue == null || oValue.Equals(DBNull.Value))
			{
                sSqlString = "null";
			}
			else
			{
				// Value by type
				System.Type oValueType = oValue.GetType();

				// byte/sbyte/short/int/long/ushort/uint/ulong
				if (oValueType.Equals(typeof(byte))
					|| oValueType.Equals(typeof(sbyte))
					|| oValueType.Equals(typeof(short))
					|| oValueType.Equals(typeof(int))
					|| oValueType.Equals(typeof(long))
					|| oValueType.Equals(typeof(ushort))
					|| oValueType.Equals(typeof(uint))
					|| oValueType.Equals(typeof(ulong)))
				{
					sSqlString = (oValue).ToString();
				}
					// decimal/double/float
				else if (oValueType.Equals(typeof(decimal))
						 || oValueType.Equals(typeof(double))
						 || oValueType.Equals(typeof(float)))
				{
					// Invariant format keeps the decimal point as '.', so 1.5 is written "1.5"
					// under any culture.
					sSqlString = Convert.ToString(oValue, NumberFormatInfo.InvariantInfo);
				}
					// string
				else if (oValueType.Equals(typeof(string)))
				{
					// Quotes are doubled here, and SetQueryData doubles them again for the insert
					// literal. a'b becomes 'a''b' here and ''a''''b'' in the script, which reads
					// back as 'a''b'.
					sSqlString = "'" + oValue.ToString().Replace("'", "''") + "'";
				}
					// bool
				else if (oValueType.Equals(typeof(bool)))
				{
					sSqlString = ((bool)oValue) ? "1" : "0";
				}
					// DateTime
				else if (oValueType.Equals(typeof(DateTime)))
				{
					DateTime dtValue = (DateTime)oValue;
					// The unseparated date part is read the same by SQL Server under any language
					// or dateformat setting.
					sSqlString = "'" + dtValue.ToString("yyyyMMdd HH:mm:ss.fff", DateTimeFormatInfo.InvariantInfo) + "'";
				}
					// Guid
				else if (oValueType.Equals(typeof(Guid)))
				{
					// Guid text is uppercased and wrapped in braces and quotes.
					sSqlString = "'{" + oValue.ToString().ToUpper() + "}'";
				}
					// byte[]
				else if (oValueType.Equals(typeof(byte[])))
				{
					byte[] abValue = (byte[])oValue;
					// Bytes become a hex literal, so {0x0A, 0xFF} gives 0x0AFF.
					sSqlString = "0x" + BitConverter.ToString(abValue).Replace("-",string.Empty);
				}
				else
				{
					// Other types are written by ToString without quotes.
					sSqlString = oValue.ToString();
				}
			}

			return sSqlString;
		}
		
		#endregion
	}	
}
