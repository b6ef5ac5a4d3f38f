// Stand-in for Oracle.DataAccess.Client.OracleDataAdapter, OracleCommandBuilder,
// OracleConnectionStringBuilder, OracleDataReader and OracleException of Oracle's unmanaged data
// provider (Oracle.DataAccess, ODP.NET), which no registry serves. The adapter fills through the
// stand-in command, so it fails the same way without a server.
using System;
using System.Data;
using System.Data.Common;
using Oracle.DataAccess.Types;

namespace Oracle.DataAccess.Client
{
    public sealed class OracleDataAdapter : DbDataAdapter
    {
        public OracleDataAdapter() { }

        public OracleDataAdapter(OracleCommand selectCommand)
        {
            SelectCommand = selectCommand;
        }

        public OracleDataAdapter(string selectCommandText, OracleConnection selectConnection)
            : this(new OracleCommand(selectCommandText, selectConnection)) { }

        public OracleDataAdapter(string selectCommandText, string selectConnectionString)
            : this(selectCommandText, new OracleConnection(selectConnectionString)) { }

        public new OracleCommand SelectCommand
        {
            get { return (OracleCommand)base.SelectCommand; }
            set { base.SelectCommand = value; }
        }

        public new OracleCommand InsertCommand
        {
            get { return (OracleCommand)base.InsertCommand; }
            set { base.InsertCommand = value; }
        }

        public new OracleCommand UpdateCommand
        {
            get { return (OracleCommand)base.UpdateCommand; }
            set { base.UpdateCommand = value; }
        }

        public new OracleCommand DeleteCommand
        {
            get { return (OracleCommand)base.DeleteCommand; }
            set { base.DeleteCommand = value; }
        }

        public event OracleRowUpdatedEventHandler RowUpdated;

        protected override RowUpdatedEventArgs CreateRowUpdatedEvent(DataRow dataRow, IDbCommand command, StatementType statementType, DataTableMapping tableMapping)
        {
            return new OracleRowUpdatedEventArgs(dataRow, command, statementType, tableMapping);
        }

        protected override void OnRowUpdated(RowUpdatedEventArgs value)
        {
            RowUpdated?.Invoke(this, (OracleRowUpdatedEventArgs)value);
        }
    }

    public sealed class OracleRowUpdatedEventArgs : RowUpdatedEventArgs
    {
        public OracleRowUpdatedEventArgs(DataRow row, IDbCommand command, StatementType statementType, DataTableMapping tableMapping)
            : base(row, command, statementType, tableMapping) { }

        public new OracleCommand Command { get { return (OracleCommand)base.Command; } }
    }

    public delegate void OracleRowUpdatedEventHandler(object sender, OracleRowUpdatedEventArgs eventArgs);

    public sealed class OracleCommandBuilder : DbCommandBuilder
    {
        public OracleCommandBuilder() { }

        public OracleCommandBuilder(OracleDataAdapter da)
        {
            DataAdapter = da;
        }

        public new OracleDataAdapter DataAdapter
        {
            get { return (OracleDataAdapter)base.DataAdapter; }
            set { base.DataAdapter = value; }
        }

        public new OracleCommand GetInsertCommand() { return (OracleCommand)base.GetInsertCommand(); }
        public new OracleCommand GetUpdateCommand() { return (OracleCommand)base.GetUpdateCommand(); }
        public new OracleCommand GetDeleteCommand() { return (OracleCommand)base.GetDeleteCommand(); }

        /// <summary>Reads the parameters of a stored procedure from the server, so it needs an open connection.</summary>
        public static void DeriveParameters(OracleCommand command)
        {
            throw new InvalidOperationException("Connection must be open for this operation (Oracle.DataAccess stand-in: no Oracle server).");
        }

        /// <summary>
        /// Leaves each generated parameter's type as it was created. ODP.NET sets the parameter's
        /// types here from the column's schema row.
        /// </summary>
        protected override void ApplyParameterInfo(DbParameter parameter, DataRow row, StatementType statementType, bool whereClause) { }

        protected override string GetParameterName(int parameterOrdinal) { return ":p" + parameterOrdinal; }

        protected override string GetParameterName(string parameterName) { return ":" + parameterName; }

        protected override string GetParameterPlaceholder(int parameterOrdinal) { return ":p" + parameterOrdinal; }

        /// <summary>
        /// Registers nothing, so an adapter's Update never takes generated commands from this
        /// builder. ODP.NET's builder hooks the adapter's row-updating event here so it can supply
        /// those commands.
        /// </summary>
        protected override void SetRowUpdatingHandler(DbDataAdapter adapter) { }
    }

    public sealed class OracleConnectionStringBuilder : DbConnectionStringBuilder
    {
        public OracleConnectionStringBuilder() { }

        public OracleConnectionStringBuilder(string connectionString)
        {
            ConnectionString = connectionString;
        }

        public string DataSource
        {
            get { return Get("Data Source"); }
            set { this["Data Source"] = value; }
        }

        public string UserID
        {
            get { return Get("User Id"); }
            set { this["User Id"] = value; }
        }

        public string Password
        {
            get { return Get("Password"); }
            set { this["Password"] = value; }
        }

        public bool Pooling
        {
            get { string s = Get("Pooling"); return s.Length == 0 || bool.Parse(s); }
            set { this["Pooling"] = value; }
        }

        /// <summary>Seconds to wait for a pooled connection; 15 when the string does not set it.</summary>
        public int ConnectionTimeout
        {
            get { string s = Get("Connection Timeout"); return s.Length == 0 ? 15 : int.Parse(s); }
            set { this["Connection Timeout"] = value; }
        }

        private string Get(string key)
        {
            object o;
            return TryGetValue(key, out o) && o != null ? o.ToString() : string.Empty;
        }
    }

    /// <summary>
    /// Only what the callers read. A reader is never produced, as no command runs without a server.
    /// </summary>
    public abstract class OracleDataReader : DbDataReader
    {
        public abstract OracleDecimal GetOracleDecimal(int i);

        public abstract OracleString GetOracleString(int i);

        public abstract Oracle.DataAccess.Types.OracleBlob GetOracleBlob(int i);
    }

    [Serializable]
    public sealed class OracleException : DbException
    {
        public OracleException() { }

        public OracleException(int number, string message) : base(message)
        {
            Number = number;
        }

        /// <summary>The Oracle error number, e.g. 1 for ORA-00001.</summary>
        public int Number { get; private set; }

        /// <summary>
        /// DataSource and Procedure are never set in this stub, so they stay null. ODP.NET fills
        /// them from the error it raises.
        /// </summary>
        public string DataSource { get; private set; }

        public string Procedure { get; private set; }
    }
}
