// Stand-in for OracleBulkCopy and its column mappings (Oracle.DataAccess.Client) of Oracle's
// unmanaged data provider (Oracle.DataAccess, ODP.NET), which no registry serves. Writing needs an
// open connection, which the stand-in connection never gives.
using System;
using System.Collections.ObjectModel;
using System.Data;

namespace Oracle.DataAccess.Client
{
    public sealed class OracleBulkCopy : IDisposable
    {
        private readonly OracleConnection m_oConnection;

        public OracleBulkCopy(OracleConnection connection)
        {
            m_oConnection = connection;
            ColumnMappings = new OracleBulkCopyColumnMappingCollection();
        }

        public int BatchSize { get; set; }

        public int BulkCopyTimeout { get; set; }

        public string DestinationTableName { get; set; }

        public OracleBulkCopyColumnMappingCollection ColumnMappings { get; private set; }

        /// <summary>
        /// This only checks the connection and copies no rows. ODP.NET loads the table's rows into
        /// DestinationTableName, but here every call throws.
        /// </summary>
        public void WriteToServer(DataTable table)
        {
            if (m_oConnection == null || m_oConnection.State != ConnectionState.Open)
                throw new InvalidOperationException("WriteToServer requires an open connection.");
        }

        public void Close() { }

        public void Dispose() { }
    }

    public sealed class OracleBulkCopyColumnMapping
    {
        public OracleBulkCopyColumnMapping(string sourceColumn, string destinationColumn)
        {
            SourceColumn = sourceColumn;
            DestinationColumn = destinationColumn;
        }

        public string SourceColumn { get; set; }

        public string DestinationColumn { get; set; }
    }

    public sealed class OracleBulkCopyColumnMappingCollection : Collection<OracleBulkCopyColumnMapping>
    {
    }
}
