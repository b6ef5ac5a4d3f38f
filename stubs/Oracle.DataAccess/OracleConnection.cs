// Stand-in for Oracle.DataAccess.Client.OracleConnection and OracleTransaction of Oracle's
// unmanaged data provider (Oracle.DataAccess, ODP.NET), which no registry serves. There is no
// Oracle client or server here: the connection refuses to open.
using System;
using System.Data;
using System.Data.Common;

namespace Oracle.DataAccess.Client
{
    public sealed class OracleConnection : DbConnection, ICloneable
    {
        private string m_sConnectionString;
        private ConnectionState m_eState = ConnectionState.Closed;

        public OracleConnection() { }

        public OracleConnection(string connectionString)
        {
            m_sConnectionString = connectionString;
        }

        public override string ConnectionString
        {
            get { return m_sConnectionString; }
            set { m_sConnectionString = value; }
        }

        public override string Database { get { return string.Empty; } }

        public override string DataSource
        {
            get { return new OracleConnectionStringBuilder(m_sConnectionString ?? string.Empty).DataSource; }
        }

        public override string ServerVersion
        {
            get { throw new InvalidOperationException("The connection is not open."); }
        }

        public override ConnectionState State { get { return m_eState; } }

        /// <summary>
        /// Always throws: Oracle's unmanaged provider and an Oracle server are not part of this build.
        /// </summary>
        public override void Open()
        {
            throw new NotSupportedException(
                "Oracle.DataAccess here is a stand-in for Oracle's unmanaged data provider (ODP.NET); it cannot connect to an Oracle server.");
        }

        public override void Close()
        {
            m_eState = ConnectionState.Closed;
        }

        public override void ChangeDatabase(string databaseName)
        {
            throw new NotSupportedException("Oracle.DataAccess stand-in: no Oracle server.");
        }

        public new OracleTransaction BeginTransaction()
        {
            return (OracleTransaction)BeginDbTransaction(IsolationLevel.ReadCommitted);
        }

        public new OracleTransaction BeginTransaction(IsolationLevel isolationLevel)
        {
            return (OracleTransaction)BeginDbTransaction(isolationLevel);
        }

        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
        {
            if (m_eState != ConnectionState.Open)
                throw new InvalidOperationException("The connection is not open.");
            return new OracleTransaction(this, isolationLevel);
        }

        public new OracleCommand CreateCommand()
        {
            return new OracleCommand(string.Empty, this);
        }

        protected override DbCommand CreateDbCommand()
        {
            return CreateCommand();
        }

        public object Clone()
        {
            return new OracleConnection(m_sConnectionString);
        }

        public event OracleInfoMessageEventHandler InfoMessage;

        /// <summary>
        /// Both pool methods do nothing, since this stub never opens or pools a connection.
        /// ODP.NET's versions empty the connection pools.
        /// </summary>
        public static void ClearPool(OracleConnection connection) { }

        public static void ClearAllPools() { }
    }

    public sealed class OracleTransaction : DbTransaction
    {
        private readonly OracleConnection m_oConnection;
        private readonly IsolationLevel m_eIsolationLevel;

        internal OracleTransaction(OracleConnection connection, IsolationLevel isolationLevel)
        {
            m_oConnection = connection;
            m_eIsolationLevel = isolationLevel;
        }

        public new OracleConnection Connection { get { return m_oConnection; } }

        protected override DbConnection DbConnection { get { return m_oConnection; } }

        public override IsolationLevel IsolationLevel { get { return m_eIsolationLevel; } }

        public override void Commit() { }

        public override void Rollback() { }
    }

    public sealed class OracleInfoMessageEventArgs : EventArgs
    {
        public string Message { get; internal set; }
        public string Source { get; internal set; }
    }

    public delegate void OracleInfoMessageEventHandler(object sender, OracleInfoMessageEventArgs eventArgs);
}
