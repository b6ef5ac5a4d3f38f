using System;
using System.Collections;

namespace Vision.DA
{
	/// <summary>
	/// Summary description for CTransactionLog.
	/// </summary>
	public class CTransactionLog : IDisposable
	{
		/// <summary>
		/// Next id to assign for transactions
		/// </summary>
		private static int m_iNextId = 1; // Start with value 1
		private static string m_sNextIdLockObj = string.Empty;

		/// <summary>
		/// Id for this transaction
		/// </summary>
		private int m_iIdTransaction;
		public int IdTransaction
		{
			get { return m_iIdTransaction; }
		}

		/// <summary>
		/// Start time of this transaction
		/// </summary>
		private DateTime m_dStartTime;
		public DateTime StartTime
		{
			get { return m_dStartTime; }
		}

		/// <summary>
		/// End time of this transaction
		/// </summary>
		private DateTime m_dEndTime;
		public DateTime EndTime
		{
			get { return m_dEndTime; }
			set 
			{ 
				m_dEndTime = value;
				// Calculate durations
				m_iDuration = Convert.ToInt32((m_dEndTime - m_dStartTime).TotalMilliseconds);
			}
		}

		/// <summary>
		/// Duration of this transaction in milliseconds (End Time - Start Time)
		/// </summary>
		private int m_iDuration = -1; // Initialized as -1 to indicate empty value
		public int Duration
		{
			get { return m_iDuration; }
		}

		/// <summary>
		/// Queries that are logged for this transaction
		/// </summary>
		private ArrayList m_olTransactionQueries = new ArrayList();
		public ArrayList TransactionQueries
		{
			get { return m_olTransactionQueries; }
		}

		/// <summary>
		/// Flag to indicate if the transaction ended with rollback
		/// </summary>
		private bool m_bEndWithRollback;
		public bool EndWithRollback
		{
			get { return m_bEndWithRollback; }
			set { m_bEndWithRollback = value; }
		}

		/// <summary>
		/// Duration of this transaction in database operations (queries) in milliseconds
		/// </summary>
		public int DurationDB
		{
			get 
			{
				int iDurationDB = 0;
				foreach(CQueryLog oQueryLog in m_olTransactionQueries)
				{
					// Durations still at -1, or that are not positive, are left out.
					if (oQueryLog.Duration > 0)
					{
						iDurationDB += oQueryLog.Duration;
					}
				}
				return iDurationDB;
			}
		}

		/// <summary>
		/// Duration of this transaction in application elements in milliseconds
		/// </summary>
		public int DurationApp
		{
			get 
			{
				int iDurationApp = 0;
				foreach(CQueryLog oQueryLog in m_olTransactionQueries)
				{
					// -1 for the first entry, and zero or negative gaps, are left out of the sum.
					if (oQueryLog.DurationBetweenQrysInTran > 0)
					{
						iDurationApp += oQueryLog.DurationBetweenQrysInTran;
					}
				}
				return iDurationApp;
			}
		}

		/// <summary>
		/// First query done in this transaction
		/// </summary>
		public CQueryLog FirstQuery
		{
			get
			{
				if (m_olTransactionQueries.Count <= 0)
				{
					return null;
				}
				else
				{
					return m_olTransactionQueries[0] as CQueryLog;
				}
			}
		}

		/// <summary>
		/// Lsat query done in this transaction
		/// </summary>
		public CQueryLog LastQuery
		{
			get
			{
				// This is null when there are no entries. LogTransactionQueries reads its EndTime
				// without a check.
				if (m_olTransactionQueries.Count <= 0)
				{
					return null;
				}
				else
				{
					return m_olTransactionQueries[m_olTransactionQueries.Count - 1] as CQueryLog;
				}
			}
		}

		/// <summary>
		/// Creates a new transaction
		/// </summary>
		public CTransactionLog()
		{
			// Increase id
			m_iIdTransaction = GetNextId();

			// Set start time to now
			m_dStartTime = DateTime.Now;

			// Initlialize end time to null time
			m_dEndTime = DateTime.MinValue;
		}

		/// <summary>
		/// Destructor
		/// </summary>
		~CTransactionLog()
		{
			Dispose();
		}

		/// <summary>
		/// Releases all resources used by this object.
		/// </summary>
		public void Dispose()
		{
			if (m_olTransactionQueries != null)
			{
				// Clear transaction queries
				m_olTransactionQueries.Clear();
				// With the list null, a second Dispose, including the finalizer's, does nothing.
				// AddQueryLog and TransactionQueries must not be used afterwards.
				m_olTransactionQueries = null;

				GC.SuppressFinalize(this);
			}
		}

		/// <summary>
		/// Adds a query and time in current transaction
		/// </summary>
		public void AddQueryLog(CQueryLog oQueryLog)
		{
			// Add transaction id
			oQueryLog.IdTransaction = IdTransaction;

			// Calculate time beween this query and the last one in this transaction in order to determine 
			// if the transaction has other application components (Prirenor code) inside
			CQueryLog oPrvQueryLog = m_olTransactionQueries.Count > 0 ? m_olTransactionQueries[m_olTransactionQueries.Count - 1] as CQueryLog : null;
			// The gap runs from the previous entry's end to this entry's start, e.g. 12:00:00.200
			// to 12:00:00.450 gives 250. The previous EndTime is already set, because the callers
			// set EndTime before adding. The first entry gets -1.
			oQueryLog.DurationBetweenQrysInTran = oPrvQueryLog != null ? Convert.ToInt32((oQueryLog.StartTime - oPrvQueryLog.EndTime).TotalMilliseconds) : -1;

			// Add this query to transaction queries
			m_olTransactionQueries.Add(oQueryLog);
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
