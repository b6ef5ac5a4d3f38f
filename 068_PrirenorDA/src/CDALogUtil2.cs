using System;
using System.Collections;

namespace Prirenor.DA
{
	#region CTransactionLog
	
	/// <summary>
	/// This class allows to store log information about a transaction executed in database
	/// </summary>
	public class CTransactionLog : IDisposable
	{
		/// <summary>
		/// Ids start at 1 per process, are shared by all instances and become idTran, the primary
		/// key of the per-run table.
		/// </summary>
		private static int m_iNextId = 1;
		private static string m_sNextIdLockObj = string.Empty;
		private int m_iIdTransaction;
		private DateTime m_dStartTime;
		private DateTime m_dEndTime;
		/// <summary>
		/// -1 until EndTime is set.
		/// </summary>
		private int m_iDuration = -1;		
		private ArrayList m_olTransactionQueries = new ArrayList();
		private bool m_bEndWithRollback = false;
		
		/// <summary>
		/// Transaction Id
		/// </summary>
		public int IdTransaction
		{
			get { return m_iIdTransaction; }
		}
		/// <summary>
		/// Transaction Start Time
		/// </summary>
		public DateTime StartTime
		{
			get { return m_dStartTime; }
		}
		/// <summary>
		/// Transaction End Time
		/// </summary>
		public DateTime EndTime
		{
			get { return m_dEndTime; }
			set
			{
				m_dEndTime = value;
				// Duration is recomputed on every set, rounded to whole milliseconds. A span over
				// int.MaxValue milliseconds (about 24.8 days) makes Convert.ToInt32 throw
				// OverflowException.
				m_iDuration = Convert.ToInt32((m_dEndTime - m_dStartTime).TotalMilliseconds);
			}
		}
		/// <summary>
		/// Transaction total execution time
		/// </summary>
		public int Duration
		{
			get { return m_iDuration; }
		}
		/// <summary>
		/// List of queries inside this transaction
		/// </summary>
		public ArrayList TransactionQueries
		{
			get { return m_olTransactionQueries; }
		}
		/// <summary>
		/// Indicate if this transaction ends with rollback
		/// </summary>
		public bool EndWithRollback
		{
			get { return m_bEndWithRollback; }
			set { m_bEndWithRollback = value; }
		}
		/// <summary>
		/// Total time in database queries executed in this transaction
		/// </summary>
		public int DurationDB
		{
			get
			{
				int iDurationDB = 0;
				foreach (CQueryLog oQueryLog in m_olTransactionQueries)
				{
					// Entries still at -1 are left out of the sum.
					if (oQueryLog.Duration > 0) iDurationDB += oQueryLog.Duration;
				}
				return iDurationDB;
			}
		}
		/// <summary>
		/// Total time in business applications layers in the periods between queries inside this transaction
		/// </summary>
		public int DurationApp
		{
			get
			{
				int iDurationApp = 0;
				foreach (CQueryLog oQueryLog in m_olTransactionQueries)
				{
					// The first entry's -1 is left out, so this sums only the gaps between
					// consecutive entries.
					if (oQueryLog.DurationBetweenQrysInTran > 0) iDurationApp += oQueryLog.DurationBetweenQrysInTran;
				}
				return iDurationApp;
			}
		}
		/// <summary>
		/// Return the first query in this transaction
		/// </summary>
		public CQueryLog FirstQuery
		{
			get {return (m_olTransactionQueries.Count > 0)? m_olTransactionQueries[0] as CQueryLog : null; }
		}
		/// <summary>
		/// Return the last query in this transaction
		/// </summary>
		public CQueryLog LastQuery
		{
			get {return (m_olTransactionQueries.Count > 0)? m_olTransactionQueries[m_olTransactionQueries.Count - 1] as CQueryLog : null; }
		}
		
		/// <summary>
		/// Class constructor
		/// </summary>
		public CTransactionLog()
		{			
			this.m_iIdTransaction = GetNextId();
			// Transaction time runs from construction, not from the first query.
			this.m_dStartTime = DateTime.Now;
			this.m_dEndTime = DateTime.MinValue;
		}
		/// <summary>
		/// Clears memory before collect this object
		/// </summary>
		~CTransactionLog()
		{
			this.Dispose();
		}

		/// <summary>
		/// Clears memory
		/// </summary>
		public void Dispose()
		{
			// A second call does nothing because the list is already null. SuppressFinalize runs
			// only on the first call.
			if (m_olTransactionQueries != null)
			{
				m_olTransactionQueries.Clear();
				m_olTransactionQueries = null;
				GC.SuppressFinalize(this);
			}
		}
		
		/// <summary>
		/// Add a query to this transaction
		/// </summary>
		/// <param name="oQueryLog"></param>
		public void AddQueryLog(CQueryLog oQueryLog)
		{
			// The gap is measured from the previous entry's EndTime, so each entry must have its
			// EndTime set before it is added. The shown logging methods do this. For a previous
			// end of .100 and a start of .350 the gap is 250.
			oQueryLog.IdTransaction = this.IdTransaction;
			CQueryLog oPreviousQueryLog = (m_olTransactionQueries.Count > 0)? m_olTransactionQueries[m_olTransactionQueries.Count - 1] as CQueryLog : null;
			// The first entry has no predecessor and keeps -1.
			oQueryLog.DurationBetweenQrysInTran = (oPreviousQueryLog != null)? Convert.ToInt32((oQueryLog.StartTime - oPreviousQueryLog.EndTime).TotalMilliseconds) : -1;
			m_olTransactionQueries.Add(oQueryLog);
		}

		/// <summary>
		/// Returns next Id
		/// </summary>
		private static int GetNextId()
		{
			int iNextId;
			// The increment runs under a lock so concurrent constructors never share an id.
			lock (m_sNextIdLockObj)
			{
				iNextId = m_iNextId;
				m_iNextId += 1;
			}
			return iNextId;
		}
	}

	#endregion

	#region CQueryLog

	/// <summary>
	/// This class allows to store log information about a query executed in database
	/// </summary>
	public class CQueryLog
	{
		private static int m_iNextId = 1;
		private static string m_sNextIdLockObj = string.Empty;
		private int m_iIdQuery;
		/// <summary>
		/// -1 means outside a transaction and is written as null.
		/// </summary>
		private int m_iIdTransaction = -1;
		private string m_sSqlQuery;
		private string m_sSqlParams;
		private string m_sCallStack;
		private DateTime m_dStartTime;
		private DateTime m_dEndTime;
		private int m_iDuration = -1;
		/// <summary>
		/// -1 means no result set and is written as null.
		/// </summary>
		private int m_iNumRows = -1;
		private CResultSetSize m_oResultSetSize;
		private int m_iDurationBetweenQrysInTran = -1;
		private bool m_bHasError = false;
		private string m_sErrorText;

		/// <summary>
		/// Query Id
		/// </summary>
		public int IdQuery
		{
			get { return m_iIdQuery; }
		}
		/// <summary>
		/// Transaction Id that contains this query
		/// </summary>
		public int IdTransaction
		{
			get { return m_iIdTransaction; }
			set { m_iIdTransaction = value; }
		}
		/// <summary>
		/// SQL Sentence that was executed at Database
		/// </summary>
		public string SqlQuery
		{
			get { return m_sSqlQuery; }
		}
		/// <summary>
		/// Parameters to SQL Sentence that was executed at Database
		/// </summary>
		public string SqlParams
		{
			get { return m_sSqlParams; }
		}
		/// <summary>
		/// Call stack to this query execution
		/// </summary>
		public string CallStack
		{
			get { return m_sCallStack; }
		}
		/// <summary>
		/// Time when query start to executes in Database
		/// </summary>
		public DateTime StartTime
		{
			get { return m_dStartTime; }
		}
		/// <summary>
		/// Time when query finish its execution in Database
		/// </summary>
		public DateTime EndTime
		{
			get { return m_dEndTime; }
			set
			{
				m_dEndTime = value;
				m_iDuration = Convert.ToInt32((m_dEndTime - m_dStartTime).TotalMilliseconds);
			}
		}
		/// <summary>
		/// Total execution time in Database
		/// </summary>
		public int Duration
		{
			get { return m_iDuration; }
		}
		/// <summary>
		/// Number of rows returned by this query
		/// </summary>
		public int NumRows
		{
			get { return m_iNumRows; }
		}
		/// <summary>
		/// Description of resultset returned by this query
		/// </summary>
		public CResultSetSize ResultSetSize
		{
			get { return m_oResultSetSize; }
		}
		/// <summary>
		/// Total time between the end of this query and the begin of the next query
		/// </summary>
		public int DurationBetweenQrysInTran
		{
			get { return m_iDurationBetweenQrysInTran; }
			set	{m_iDurationBetweenQrysInTran = value;}
		}
		/// <summary>
		/// Indicate if this query finish with error 
		/// </summary>
		public bool HasError
		{
			get { return m_bHasError; }
		}
		/// <summary>
		/// If HasError = true, then this property contains the errors description
		/// </summary>
		public string ErrorText
		{
			get { return m_sErrorText; }
		}
		
		/// <summary>
		/// Class constructor
		/// </summary>
		public CQueryLog()
		{			
			this.m_iIdQuery = GetNextId();
			// Duration covers everything from construction until EndTime is set.
			this.m_dStartTime = DateTime.Now;
			this.m_dEndTime = DateTime.MinValue;
		}

		/// <summary>
		/// Set query description
		/// </summary>
		/// <param name="sSqlQuery"></param>
		/// <param name="sSqlParams"></param>
		/// <param name="sCallStack"></param>
		/// <param name="iNumRows"></param>
		/// <param name="oResultSetSize"></param>
		public void SetQueryData(string sSqlQuery, string sSqlParams, string sCallStack, int iNumRows, CResultSetSize oResultSetSize)
		{
			// Quotes are doubled for embedding in the insert literal. sSqlQuery and sCallStack
			// must not be null.
			this.m_sSqlQuery = sSqlQuery.Replace("'", "''");
			this.m_sSqlParams = (sSqlParams != null)? sSqlParams.Replace("'", "''") : null;
			this.m_sCallStack = sCallStack.Replace("'", "''");
			this.m_iNumRows = iNumRows;
			this.m_oResultSetSize = oResultSetSize;
		}

		/// <summary>
		/// Set error text
		/// </summary>
		/// <param name="ex"></param>
		public void SetErrorData(Exception ex)
		{
			this.m_bHasError = true;
			// HasError is set here whether or not the query is later written.
			this.m_sErrorText = Prirenor.UtilCommon.UtilCommons.GetFullExceptionMessage(ex).Replace("'", "''");
		}

		/// <summary>
		/// Returns next Id
		/// </summary>
		private static int GetNextId()
		{
			int iNextId;
			lock (m_sNextIdLockObj)
			{
				iNextId = m_iNextId;
				m_iNextId += 1;
			}
			return iNextId;
		}
	}

	#endregion

}
