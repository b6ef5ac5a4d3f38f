// Stand-in for Oracle.DataAccess.Client.OracleCommand, OracleParameter and
// OracleParameterCollection of Oracle's unmanaged data provider (Oracle.DataAccess, ODP.NET),
// which no registry serves. Commands can be built; running one needs an open connection, which
// the stand-in connection never gives.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;

namespace Oracle.DataAccess.Client
{
    public sealed class OracleCommand : DbCommand, ICloneable
    {
        private readonly OracleParameterCollection m_oParameters = new OracleParameterCollection();
        private OracleConnection m_oConnection;
        private OracleTransaction m_oTransaction;

        public OracleCommand() { CommandText = string.Empty; }

        public OracleCommand(string cmdText) { CommandText = cmdText; }

        public OracleCommand(string cmdText, OracleConnection connection)
        {
            CommandText = cmdText;
            m_oConnection = connection;
        }

        public override string CommandText { get; set; }
        public override int CommandTimeout { get; set; }
        public override CommandType CommandType { get; set; } = CommandType.Text;
        public override bool DesignTimeVisible { get; set; }
        public override UpdateRowSource UpdatedRowSource { get; set; }

        /// <summary>Binds parameters by name instead of by position.</summary>
        public bool BindByName { get; set; }
        /// <summary>Bytes of LONG and LONG RAW data fetched with each row.</summary>
        public int InitialLONGFetchSize { get; set; }
        public int InitialLOBFetchSize { get; set; }
        public int ArrayBindCount { get; set; }
        /// <summary>
        /// Starts at 0 in this stub. In ODP.NET it starts at 131072 bytes unless configured
        /// otherwise.
        /// </summary>
        public long FetchSize { get; set; }

        public new OracleConnection Connection
        {
            get { return m_oConnection; }
            set { m_oConnection = value; }
        }

        protected override DbConnection DbConnection
        {
            get { return m_oConnection; }
            set { m_oConnection = (OracleConnection)value; }
        }

        public new OracleTransaction Transaction
        {
            get { return m_oTransaction; }
            set { m_oTransaction = value; }
        }

        protected override DbTransaction DbTransaction
        {
            get { return m_oTransaction; }
            set { m_oTransaction = (OracleTransaction)value; }
        }

        public new OracleParameterCollection Parameters { get { return m_oParameters; } }

        protected override DbParameterCollection DbParameterCollection { get { return m_oParameters; } }

        public new OracleParameter CreateParameter() { return new OracleParameter(); }

        protected override DbParameter CreateDbParameter() { return CreateParameter(); }

        public override void Cancel() { }

        public override void Prepare() { CheckOpen(); }

        public override int ExecuteNonQuery()
        {
            CheckOpen();
            return 0;
        }

        public override object ExecuteScalar()
        {
            CheckOpen();
            return null;
        }

        public new OracleDataReader ExecuteReader()
        {
            CheckOpen();
            return null;
        }

        public new OracleDataReader ExecuteReader(CommandBehavior behavior)
        {
            CheckOpen();
            return null;
        }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            return ExecuteReader(behavior);
        }

        public object Clone()
        {
            OracleCommand oClone = new OracleCommand(CommandText, m_oConnection);
            oClone.CommandType = CommandType;
            oClone.CommandTimeout = CommandTimeout;
            oClone.BindByName = BindByName;
            foreach (OracleParameter p in m_oParameters)
                oClone.Parameters.Add((OracleParameter)p.Clone());
            return oClone;
        }

        // Nothing runs without an open connection, and the stand-in never opens one.
        private void CheckOpen()
        {
            if (m_oConnection == null || m_oConnection.State != ConnectionState.Open)
                throw new InvalidOperationException("Connection must be open for this operation (Oracle.DataAccess stand-in: no Oracle server).");
        }
    }

    public sealed class OracleParameter : DbParameter, ICloneable
    {
        private OracleDbType m_eOracleDbType = OracleDbType.Varchar2;
        private DbType m_eDbType = DbType.String;

        public OracleParameter() { SourceColumn = string.Empty; ParameterName = string.Empty; }

        /// <summary>
        /// The type stays Varchar2 whatever the value is. ODP.NET infers OracleDbType and DbType
        /// from the value's type when no type is set.
        /// </summary>
        public OracleParameter(string parameterName, object obj) : this()
        {
            ParameterName = parameterName;
            Value = obj;
        }

        public OracleParameter(string parameterName, OracleDbType type) : this()
        {
            ParameterName = parameterName;
            OracleDbType = type;
        }

        public OracleParameter(string parameterName, OracleDbType type, ParameterDirection direction) : this(parameterName, type)
        {
            Direction = direction;
        }

        public OracleParameter(string parameterName, OracleDbType type, int size) : this(parameterName, type)
        {
            Size = size;
        }

        public OracleParameter(string parameterName, OracleDbType type, object obj, ParameterDirection direction) : this(parameterName, type, direction)
        {
            Value = obj;
        }

        public OracleParameter(string parameterName, OracleDbType type, int size, object obj, ParameterDirection direction) : this(parameterName, type, obj, direction)
        {
            Size = size;
        }

        public OracleParameter(string parameterName, OracleDbType type, int size, string srcColumn) : this(parameterName, type, size)
        {
            SourceColumn = srcColumn;
        }

        /// <summary>
        /// OracleDbType and DbType are two separate fields here, so setting one leaves the other
        /// unchanged. In ODP.NET, setting either one also sets the matching value of the other.
        /// </summary>
        public OracleDbType OracleDbType
        {
            get { return m_eOracleDbType; }
            set { m_eOracleDbType = value; }
        }

        public override DbType DbType
        {
            get { return m_eDbType; }
            set { m_eDbType = value; }
        }

        public override ParameterDirection Direction { get; set; } = ParameterDirection.Input;
        public override bool IsNullable { get; set; }
        public override string ParameterName { get; set; }
        public override int Size { get; set; }
        public override string SourceColumn { get; set; }
        public override bool SourceColumnNullMapping { get; set; }
        public override DataRowVersion SourceVersion { get; set; } = DataRowVersion.Current;
        public override object Value { get; set; }
        public new byte Precision { get; set; }
        public new byte Scale { get; set; }
        public OracleCollectionType CollectionType { get; set; }
        public string UdtTypeName { get; set; }
        public int[] ArrayBindSize { get; set; }

        public override void ResetDbType()
        {
            m_eDbType = DbType.String;
            m_eOracleDbType = OracleDbType.Varchar2;
        }

        public object Clone()
        {
            return MemberwiseClone();
        }
    }

    public sealed class OracleParameterCollection : DbParameterCollection
    {
        private readonly List<OracleParameter> m_oList = new List<OracleParameter>();

        public new OracleParameter this[int index]
        {
            get { return m_oList[index]; }
            set { m_oList[index] = value; }
        }

        public new OracleParameter this[string parameterName]
        {
            get { return m_oList[IndexOfExisting(parameterName)]; }
            set { m_oList[IndexOfExisting(parameterName)] = value; }
        }

        public OracleParameter Add(OracleParameter paramObj)
        {
            m_oList.Add(paramObj);
            return paramObj;
        }

        public OracleParameter Add(string name, object val)
        {
            return Add(new OracleParameter(name, val));
        }

        public OracleParameter Add(string name, OracleDbType dbType)
        {
            return Add(new OracleParameter(name, dbType));
        }

        public OracleParameter Add(string name, OracleDbType dbType, ParameterDirection direction)
        {
            return Add(new OracleParameter(name, dbType, direction));
        }

        public OracleParameter Add(string name, OracleDbType dbType, object val, ParameterDirection dir)
        {
            return Add(new OracleParameter(name, dbType, val, dir));
        }

        public OracleParameter Add(string name, OracleDbType dbType, int size)
        {
            return Add(new OracleParameter(name, dbType, size));
        }

        public OracleParameter Add(string name, OracleDbType dbType, int size, ParameterDirection direction, bool isNullable, byte precision,
            byte scale, string srcColumn, DataRowVersion srcVersion, object val)
        {
            var parameter = new OracleParameter(name, dbType, size, val, direction)
            {
                IsNullable = isNullable,
                Precision = precision,
                Scale = scale,
                SourceColumn = srcColumn,
                SourceVersion = srcVersion
            };
            return Add(parameter);
        }

        public override int Add(object value)
        {
            m_oList.Add((OracleParameter)value);
            return m_oList.Count - 1;
        }

        public override void AddRange(Array values)
        {
            foreach (object o in values) Add(o);
        }

        public override void Clear() { m_oList.Clear(); }

        public override bool Contains(object value) { return m_oList.Contains(value as OracleParameter); }

        public override bool Contains(string value) { return IndexOf(value) >= 0; }

        public override void CopyTo(Array array, int index) { ((ICollection)m_oList).CopyTo(array, index); }

        public override int Count { get { return m_oList.Count; } }

        public override IEnumerator GetEnumerator() { return m_oList.GetEnumerator(); }

        public override int IndexOf(object value) { return m_oList.IndexOf(value as OracleParameter); }

        public override int IndexOf(string parameterName)
        {
            return m_oList.FindIndex(p => string.Equals(p.ParameterName, parameterName, StringComparison.OrdinalIgnoreCase));
        }

        public override void Insert(int index, object value) { m_oList.Insert(index, (OracleParameter)value); }

        public override bool IsFixedSize { get { return false; } }

        public override bool IsReadOnly { get { return false; } }

        public override bool IsSynchronized { get { return false; } }

        public override void Remove(object value) { m_oList.Remove(value as OracleParameter); }

        public override void RemoveAt(int index) { m_oList.RemoveAt(index); }

        public override void RemoveAt(string parameterName) { m_oList.RemoveAt(IndexOfExisting(parameterName)); }

        public override object SyncRoot { get { return ((ICollection)m_oList).SyncRoot; } }

        protected override DbParameter GetParameter(int index) { return m_oList[index]; }

        protected override DbParameter GetParameter(string parameterName) { return this[parameterName]; }

        protected override void SetParameter(int index, DbParameter value) { m_oList[index] = (OracleParameter)value; }

        protected override void SetParameter(string parameterName, DbParameter value) { this[parameterName] = (OracleParameter)value; }

        private int IndexOfExisting(string parameterName)
        {
            int index = IndexOf(parameterName);
            if (index < 0)
                throw new IndexOutOfRangeException("Parameter " + parameterName + " not found.");
            return index;
        }
    }
}
