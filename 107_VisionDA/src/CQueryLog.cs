using System;

namespace Vision.DA
{
	/// <summary>
	/// Summary description for CQueryLog.
	/// </summary>
	public class CQueryLog
	{
		/// <summary>
		/// Next id to assign for queries
		/// </summary>
		private static int m_iNextId = 1; // Start with value 1
		private static string m_sNextIdLockObj = string.Empty;

		/// <summary>
		/// Id of this query
		/// </summary>
		private int m_iIdQuery;
		public int IdQuery
		{
			get { return m_iIdQuery; }
		}

		/// <summary>
		/// Id of the transaction for this query
		/// </summary>
		private int m_iIdTransaction = -1; // Initialize to -1 to indicate an uninitialized value
		public int IdTransaction
		{
			get { return m_iIdTransaction; }
			set { m_iIdTransaction = value; }
		}

		/// <summary>
		/// This query
		/// </summary>
		private string m_sSqlQuery;
		public string SqlQuery
		{
			get { return m_sSqlQuery; }
		}

		/// <summary>
		/// Parameters for this query
		/// </summary>
		private string m_sSqlParams;
		public string SqlParams
		{
			get { return m_sSqlParams; }
		}

		/// <summary>
		/// Call stack for this query
		/// </summary>
		private string m_sCallStack;
		public string CallStack
		{
			get { return m_sCallStack; }
		}

		/// <summary>
		/// Start time of this query
		/// </summary>
		private DateTime m_dStartTime;
		public DateTime StartTime
		{
			get { return m_dStartTime; }
		}

		/// <summary>
		/// End time of this query
		/// </summary>
		private DateTime m_dEndTime;
		public DateTime EndTime
		{
			get { return m_dEndTime; }
			set 
			{ 
				// Duration stays -1 until this is set, then counts from construction of the object
				// to this value. The CQueryLog must therefore be created just before the command
				// runs.
				m_dEndTime = value;
				// Calculate durations
				m_iDuration = Convert.ToInt32((m_dEndTime - m_dStartTime).TotalMilliseconds);
			}
		}

		/// <summary>
		/// Duration of this query in milliseconds (End Time - Start Time)
		/// </summary>
		private int m_iDuration = -1; // Initialized as -1 to indicate empty value
		public int Duration
		{
			get { return m_iDuration; }
		}
	
		/// <summary>
		/// Number of rows returned by the query (for queries that return a result set)
		/// </summary>
		private int m_iNumRows = -1; // Initialized as -1 to indicate empty value
		public int NumRows
		{
			get { return m_iNumRows; }
		}

		/// <summary>
		/// Sizes in bytes of result set (for queries that return a result set)
		/// </summary>
		private CResultSetSize m_oResultSetSize;
		public CResultSetSize ResultSetSize
		{
			get { return m_oResultSetSize; }
		}

		/// <summary>
		/// Time between this query and the last one in this transaction (End Time of prev) in milliseconds
		/// </summary>
		private int m_iDurationBetweenQrysInTran = -1;
		public int DurationBetweenQrysInTran
		{
			get { return m_iDurationBetweenQrysInTran; }
			set { m_iDurationBetweenQrysInTran = value; }
		}

		/// <summary>
		/// Flag to indicate if this query ended with error
		/// </summary>
		private bool m_bHasError;
		public bool HasError
		{
			get { return m_bHasError; }
		}

		/// <summary>
		/// Text for error
		/// </summary>
		private string m_sErrorText;
		public string ErrorText
		{
			get { return m_sErrorText; }
		}

		/// <summary>
		/// Creates a new query
		/// </summary>
		public CQueryLog()
		{
			// Increase id
			m_iIdQuery = GetNextId();

			// Set start time to now
			m_dStartTime = DateTime.Now;

			// Initlialize end time to null time
			m_dEndTime = DateTime.MinValue;
		}

		/// <summary>
		/// Sets the query data in the query log
		/// </summary>
		public void SetQueryData(string sSqlQuery, string sSqlParams, string sCallStack, int iNumRows, CResultSetSize oResultSetSize)
		{
			// Quotes are doubled here so LogQuery can put the text directly inside SQL quotes.
			// sSqlQuery and sCallStack must not be null, since Replace is called on them.
			m_sSqlQuery = sSqlQuery.Replace("'", "''");
			m_sSqlParams = sSqlParams != null ? sSqlParams.Replace("'", "''") : null;
			m_sCallStack = sCallStack.Replace("'", "''");
			// -1 rows and a null size mean there was no result set.
			m_iNumRows = iNumRows;
			m_oResultSetSize = oResultSetSize;
		}

		/// <summary>
		/// Sets the error data in the query log
		/// </summary>
		public void SetErrorData(Exception ex)
		{
			m_bHasError = true;
			// The full message is quote-doubled like the query text. Setting HasError makes the
			// query logged whatever its figures.
			m_sErrorText = Prirenor.UtilCommon.UtilCommons.GetFullExceptionMessage(ex).Replace("'", "''");
		}

		/// <summary>
		/// Returns an unique integer
		/// </summary>
		private static int GetNextId()
		{
			int iCurrenId;

			// Ids are unique within the process and follow creation order, starting at 1.
			lock (m_sNextIdLockObj)
			{
				// Get next id for new element
				iCurrenId = m_iNextId;
				m_iNextId++;
			}

			return iCurrenId;
		}
	}
}
