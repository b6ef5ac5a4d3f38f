using System;
using System.Data;

namespace Vision.DA
{
    /// <summary>
    /// Represent a database connection
    /// </summary>
    internal class CConnection<TDbConnection> where TDbConnection : class,IDbConnection
    {
        /// <summary>
        /// Read once per closed generic type when it is initialized. Later changes to the setting
        /// are not seen.
        /// </summary>
        protected static bool m_bLogActive = CDALogUtil.LogDAQueries;
        /// <summary>
        /// Connection
        /// </summary>
        TDbConnection m_oConnection;
        /// <summary>
        /// Queries Collection (Only if transactions has been enabled)
        /// </summary>
        CTransactionLog m_oTransactionQueriesLog = null;

        /// <summary>
        /// Constructor
        /// </summary>
        public CConnection(TDbConnection dbConnection)
        {
            // The query log exists only while logging is active.
            m_oConnection = dbConnection;

            if (m_bLogActive)
                m_oTransactionQueriesLog = new CTransactionLog();
        }

		/// <summary>
		/// Drops the references without closing the connection. The log is disposed only when
		/// logging is off.
		/// </summary>
		public void Dispose() 
		{
			m_oConnection = null;

			if (m_oTransactionQueriesLog != null)
			{
				if (!m_bLogActive)
					m_oTransactionQueriesLog.Dispose();
				
				m_oTransactionQueriesLog = null;
				GC.SuppressFinalize(this);
			}
		}

        /// <summary>
        /// Returns the connection instance
        /// </summary>
        public TDbConnection Connection
        {
            get { return m_oConnection; }
        }

        /// <summary>
        /// Returns the Queries Collection (Only if transactions has been enabled)
        /// </summary>
        public CTransactionLog TransactionQueriesLog
        {
            get { return m_oTransactionQueriesLog; }
            set { m_oTransactionQueriesLog = value; }
        }
    }
}
