using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Prirenor.DA;
using Prirenor.DA.Defs;
using Xunit;

namespace Prirenor.Persistence.Tests
{
    /// <summary>
    /// Block key generation (KeyGenerator over KeyGeneratorDA) against a scripted data provider that
    /// holds one BAGeneratorTable row in memory.
    /// </summary>
    public partial class PersistenceTests
    {
        private sealed class SequenceDb
        {
            public long? Stored;            // BAGeneratorTable.SequenceValue; null = no row
            public long? TableMax = 1000;   // MAX(pk) of the entity table
            public bool RowUnreadable;      // the row cannot be read back after the update
            public readonly List<string> Calls = new List<string>();
            private readonly Dictionary<string, object> _params = new Dictionary<string, object>();

            public IDataServiceFactory Factory()
            {
                Fake<IDatabaseConstants> c;
                var constants = Fake<IDatabaseConstants>.Create((m, a) => m == "get_SelectWithNoLock" ? " WITH (NOLOCK) " : null, out c);
                Fake<IDataProvider> p;
                var provider = Fake<IDataProvider>.Create((m, a) => Provider(m, a, constants), out p);
                Fake<IDataServiceFactory> f;
                return Fake<IDataServiceFactory>.Create((m, a) => provider, out f);
            }

            private object Provider(string method, object[] a, IDatabaseConstants constants)
            {
                Calls.Add(method);
                switch (method)
                {
                    case "AddParameter": _params[(string)a[0]] = a[a.Length - 1]; return null;
                    case "get_ProviderType": return EProviderType.MSSqlClient;
                    case "get_InTransaction": return true;
                    case "get_DatabaseProperties": return constants;
                    case "RunQuery":
                        var ds = new DataSet(); ds.Tables.Add(new DataTable()); return ds; // no ENTITY row
                    case "RunQueryScalar":
                        string sql = (string)a[0];
                        if (sql.Contains("INFORMATION_SCHEMA")) return "IDCASE";
                        if (sql.ToUpperInvariant().Contains("MAX(")) return TableMax.HasValue ? (object)TableMax.Value : DBNull.Value;
                        return Stored.HasValue && !RowUnreadable ? (object)Stored.Value : DBNull.Value;
                    case "RunInsertOrUpdateConcurrentSafe":
                        bool insert = !Stored.HasValue;
                        Stored = insert ? -1 : Stored + (int)_params["iStackSize"];
                        return insert;
                    case "ExecuteQuery":
                        Stored = (long)_params["iSequenceValue"]; return 1;
                    default: return null;
                }
            }
        }

        // Key generation. A new sequence is seeded from the table's highest key plus the block
        // size; ids are then handed out from the reserved block without going back to the database.
        [Fact]
        public void KeyGenerator_NewSequence_SeedsFromTableMaxAndServesTheBlock()
        {
            var db = new SequenceDb();
            var generator = new KeyGenerator.KeyGenerator(db.Factory());

            Assert.Equal(1001, generator.GetKey("Sales.WFCASE"));
            Assert.Equal(1002, generator.GetKey("WFCASE"));
            Assert.Equal(1050, db.Stored);
            Assert.Equal(1, db.Calls.Count(c => c == "Commit"));
        }

        // Rules: an existing row is advanced by the block size; an empty table seeds the block size;
        // a row that cannot be read back rolls the transaction back and fails.
        [Fact]
        public void KeyGenerator_ReservesBlocksAndRollsBackWhenTheRowIsMissing()
        {
            var db = new SequenceDb { Stored = 150 };
            var generator = new KeyGenerator.KeyGenerator(db.Factory());
            Assert.Equal(151, generator.CreateOrUpdateKeyGenerator("orders", "ORDERS", "IDORDER"));
            Assert.Equal(200, db.Stored);

            db = new SequenceDb { TableMax = null };
            Assert.Equal(1, new KeyGenerator.KeyGenerator(db.Factory()).CreateOrUpdateKeyGenerator("orders", "ORDERS", "IDORDER"));

            db = new SequenceDb { Stored = 150, RowUnreadable = true };
            generator = new KeyGenerator.KeyGenerator(db.Factory());
            var ex = Assert.Throws<Exception>(() => generator.CreateOrUpdateKeyGenerator("orders", "ORDERS", "IDORDER"));
            Assert.Equal("The sequence 'ORDERS' does not exist.", ex.Message);
            Assert.DoesNotContain("Commit", db.Calls);
            Assert.Contains("Rollback", db.Calls);
            Assert.Contains("ForceCloseConnection", db.Calls);
        }

        [Fact]
        public void KeyGenerator_HostOnlyKeysAreDistinct()
        {
            var generator = new KeyGenerator.KeyGenerator(new SequenceDb().Factory());
            var keys = Enumerable.Range(0, 100).Select(i => generator.GetHostOnlyKey()).ToList();
            Assert.Equal(100, keys.Distinct().Count());
        }
    }
}
