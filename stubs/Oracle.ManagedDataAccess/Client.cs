// Stand-in for Oracle.ManagedDataAccess.Client (OracleConnection, OracleCommand, OracleParameter,
// OracleParameterCollection, OracleDataReader, OracleDbType) of Oracle's managed data provider for
// .NET Framework, which no registry here serves. Only the members the callers use. There is no
// Oracle server here: the connection refuses to open, so no command runs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;

namespace Oracle.ManagedDataAccess.Client
{
    /// <summary>The Oracle column and parameter types, numbered as in ODP.NET.</summary>
    public enum OracleDbType
    {
        BFile = 101, Blob = 102, Byte = 103, Char = 104, Clob = 105, Date = 106, Decimal = 107,
        Double = 108, Long = 109, LongRaw = 110, Int16 = 111, Int32 = 112, Int64 = 113,
        IntervalDS = 114, IntervalYM = 115, NClob = 116, NChar = 117, NVarchar2 = 119, Raw = 120,
        RefCursor = 121, Single = 122, TimeStamp = 123, TimeStampLTZ = 124, TimeStampTZ = 125,
        Varchar2 = 126, XmlType = 127, Array = 128, Object = 129, Ref = 130, BinaryDouble = 132,
        BinaryFloat = 133,
    }

    public sealed class OracleConnection : DbConnection
    {
        private ConnectionState m_eState = ConnectionState.Closed;

        public OracleConnection() { }

        public OracleConnection(string connectionString) { ConnectionString = connectionString; }

        public override string ConnectionString { get; set; }
        public override string Database { get { return string.Empty; } }
        public override string DataSource { get { return string.Empty; } }
        public override string ServerVersion { get { throw new InvalidOperationException("The connection is not open."); } }
        public override ConnectionState State { get { return m_eState; } }

        /// <summary>Always throws: there is no Oracle server to connect to.</summary>
        public override void Open()
        {
            throw new NotSupportedException(
                "Oracle.ManagedDataAccess here is a stand-in for Oracle's managed data provider; it cannot connect to an Oracle server.");
        }

        public override void Close() { m_eState = ConnectionState.Closed; }

        public override void ChangeDatabase(string databaseName)
        {
            throw new NotSupportedException("Oracle.ManagedDataAccess stand-in: no Oracle server.");
        }

        public new OracleCommand CreateCommand() { return new OracleCommand { Connection = this }; }

        protected override DbCommand CreateDbCommand() { return CreateCommand(); }

        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
        {
            throw new InvalidOperationException("The connection is not open.");
        }
    }

    public sealed class OracleCommand : DbCommand
    {
        private readonly OracleParameterCollection m_oParameters = new OracleParameterCollection();

        public override string CommandText { get; set; } = string.Empty;
        public override int CommandTimeout { get; set; }
        public override CommandType CommandType { get; set; } = CommandType.Text;
        public override bool DesignTimeVisible { get; set; }
        public override UpdateRowSource UpdatedRowSource { get; set; }

        /// <summary>Binds parameters by name instead of by position.</summary>
        public bool BindByName { get; set; }

        public new OracleConnection Connection { get; set; }

        protected override DbConnection DbConnection
        {
            get { return Connection; }
            set { Connection = (OracleConnection)value; }
        }

        protected override DbTransaction DbTransaction { get; set; }

        public new OracleParameterCollection Parameters { get { return m_oParameters; } }

        protected override DbParameterCollection DbParameterCollection { get { return m_oParameters; } }

        protected override DbParameter CreateDbParameter() { return new OracleParameter(); }

        /// <summary>
        /// Does nothing in this stub. ODP.NET's Cancel asks the server to stop a running command,
        /// but here none ever runs.
        /// </summary>
        public override void Cancel() { }

        public override void Prepare() { CheckOpen(); }

        /// <summary>
        /// The 0 is never returned, since State is never set to Open and CheckOpen always throws
        /// first. ODP.NET returns the affected row count.
        /// </summary>
        public override int ExecuteNonQuery() { CheckOpen(); return 0; }

        public override object ExecuteScalar() { CheckOpen(); return null; }

        public new OracleDataReader ExecuteReader() { CheckOpen(); return null; }

        /// <summary>
        /// The behavior argument is ignored here, where ODP.NET applies it to the reader; CheckOpen
        /// throws before it could matter.
        /// </summary>
        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior) { return ExecuteReader(); }

        // Nothing runs without an open connection, and the stand-in never opens one.
        private void CheckOpen()
        {
            if (Connection == null || Connection.State != ConnectionState.Open)
                throw new InvalidOperationException("Connection must be open for this operation (Oracle.ManagedDataAccess stand-in: no Oracle server).");
        }
    }

    public sealed class OracleParameter : DbParameter
    {
        public OracleParameter() { ParameterName = string.Empty; SourceColumn = string.Empty; }

        public OracleParameter(string parameterName, OracleDbType oraType) : this()
        {
            ParameterName = parameterName;
            OracleDbType = oraType;
        }

        public OracleDbType OracleDbType { get; set; } = OracleDbType.Varchar2;
        public string UdtTypeName { get; set; }

        public override DbType DbType { get; set; } = DbType.String;
        public override ParameterDirection Direction { get; set; } = ParameterDirection.Input;
        public override bool IsNullable { get; set; }
        public override string ParameterName { get; set; }
        public override int Size { get; set; }
        public override string SourceColumn { get; set; }
        public override bool SourceColumnNullMapping { get; set; }
        public override DataRowVersion SourceVersion { get; set; } = DataRowVersion.Current;
        public override object Value { get; set; }

        public override void ResetDbType()
        {
            DbType = DbType.String;
            OracleDbType = OracleDbType.Varchar2;
        }
    }

    public sealed class OracleParameterCollection : DbParameterCollection
    {
        private readonly List<OracleParameter> m_oList = new List<OracleParameter>();

        public OracleParameter Add(OracleParameter paramObj) { m_oList.Add(paramObj); return paramObj; }

        public override int Add(object value) { m_oList.Add((OracleParameter)value); return m_oList.Count - 1; }

        public override void AddRange(Array values) { foreach (object o in values) Add(o); }

        public override void Clear() { m_oList.Clear(); }

        public override bool Contains(object value) { return m_oList.Contains(value as OracleParameter); }

        public override bool Contains(string value) { return IndexOf(value) >= 0; }

        public override void CopyTo(Array array, int index) { ((ICollection)m_oList).CopyTo(array, index); }

        public override int Count { get { return m_oList.Count; } }

        public override IEnumerator GetEnumerator() { return m_oList.GetEnumerator(); }

        public override int IndexOf(object value) { return m_oList.IndexOf(value as OracleParameter); }

        public override int IndexOf(string parameterName) { return m_oList.FindIndex(p => p.ParameterName == parameterName); }

        public override void Insert(int index, object value) { m_oList.Insert(index, (OracleParameter)value); }

        public override void Remove(object value) { m_oList.Remove(value as OracleParameter); }

        public override void RemoveAt(int index) { m_oList.RemoveAt(index); }

        public override void RemoveAt(string parameterName) { m_oList.RemoveAt(IndexOf(parameterName)); }

        public override object SyncRoot { get { return ((ICollection)m_oList).SyncRoot; } }

        protected override DbParameter GetParameter(int index) { return m_oList[index]; }

        protected override DbParameter GetParameter(string parameterName) { return m_oList[IndexOf(parameterName)]; }

        protected override void SetParameter(int index, DbParameter value) { m_oList[index] = (OracleParameter)value; }

        protected override void SetParameter(string parameterName, DbParameter value) { m_oList[IndexOf(parameterName)] = (OracleParameter)value; }
    }

    /// <summary>Only the type the callers name. A reader is never produced, as no command runs without a server.</summary>
    public abstract class OracleDataReader : DbDataReader
    {
    }
}
