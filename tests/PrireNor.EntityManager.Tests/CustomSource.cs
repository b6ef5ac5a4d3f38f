using System.Collections.Generic;
using System.Data;
using PrireNor.EntityManager.Interfaces.CustomSource;

namespace PrireNor.EntityManager.Tests
{
    /// <summary>
    /// An external source as a customer writes one against 029's custom-source contract: the provider
    /// keeps the metadata it was given, the replication class answers the source query from rows
    /// the test sets. Every call is written to Calls.
    /// </summary>
    public sealed class TestSourceProvider : ICustomProviderDA
    {
        public static readonly List<string> Calls = new List<string>();
        public static Dictionary<string, string> Metadata;

        public void Init(Dictionary<string, string> metadata) { Metadata = metadata; Calls.Add("Init"); }
        public void OpenConnection() => Calls.Add("OpenConnection");
        public void CloseConnection() => Calls.Add("CloseConnection");
        public void BeginTransaction() => Calls.Add("BeginTransaction");
        public void Commit() => Calls.Add("Commit");
        public void Rollback() => Calls.Add("Rollback");
        public void Dispose() => Calls.Add("Dispose");
    }

    public sealed class TestSourceReplication : ICustomReplicationDA
    {
        public static DataTable Rows;

        public void Init(ICustomProviderDA provider) => TestSourceProvider.Calls.Add("Replication.Init " + provider.GetType().Name);

        public DataSet GetEntity(string entitySource, string[] columnList, string optionalSourceFilter)
        {
            TestSourceProvider.Calls.Add("GetEntity " + entitySource + " [" + string.Join(",", columnList) + "] " + optionalSourceFilter);
            var data = new DataSet();
            data.Tables.Add(Rows.Copy());
            return data;
        }

        public void Dispose() => TestSourceProvider.Calls.Add("Replication.Dispose");
    }
}

namespace PrireNor.EntityManager.Tests
{
    /// <summary>The replication job's execution log: what the scheduler's log service is told.</summary>
    public sealed class ExecutionLog : PrireNor.Defs.IReplicationLogServices
    {
        public readonly List<string> Entries = new List<string>();
        public void AddToExecutionLog(System.Guid replicationId) => Entries.Add("OK " + replicationId);
        public void AddToExecutionLog(System.Guid replicationId, System.Exception ex) => Entries.Add("FAIL " + replicationId + " " + ex.GetType().Name);
    }
}
