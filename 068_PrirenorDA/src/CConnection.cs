using System;
using System.Data;

namespace Prirenor.DA
{
    /// <summary>
    /// Database connection
    /// Use inside CDatabaseFactory to create/destroy different types of connections
    /// </summary>
    internal class CConnection<TDbConnection> where TDbConnection : class, IDbConnection
    {
        /// <summary>
        /// Read once per closed generic type when it is first used. Later changes to LogDAQueries
        /// do not affect existing types.
        /// </summary>
        protected static bool m_bLogActive = CDALogUtil.LogDAQueries;

        private TDbConnection m_oConnection;
        private CTransactionLog m_oTransactionQueriesLog;

        /// <summary>
        /// Default constructor. Initializes the wrapper with the provided connection.
        /// </summary>
        /// <param name="dbConnection">IDbConnection to wrap.</param>
        public CConnection(TDbConnection dbConnection) {
            m_oConnection = dbConnection;
            if (m_bLogActive) {
                m_oTransactionQueriesLog = new CTransactionLog();
            }
        }

        /// <summary>
        /// Gets IDbConnection inside the wrapper.
        /// </summary>
        public TDbConnection Connection => m_oConnection;

        /// <summary>
        /// Gets / Sets CLog for the current transaction.
        /// </summary>
        public CTransactionLog TransactionQueriesLog {
            get { return m_oTransactionQueriesLog; }
            set { m_oTransactionQueriesLog = value; }
        }

        /// <summary>
        /// Disposes the current connectio.
        /// </summary>
        public void Dispose() {
            // Only the reference is dropped. The wrapped connection is neither closed nor disposed
            // here, so its owner must do that.
            m_oConnection = null;
            if (m_oTransactionQueriesLog == null) {
                return;
            }

            if (!m_bLogActive) {
                m_oTransactionQueriesLog.Dispose();
            }

            m_oTransactionQueriesLog = null;
            GC.SuppressFinalize(this);
        }
    }
}
