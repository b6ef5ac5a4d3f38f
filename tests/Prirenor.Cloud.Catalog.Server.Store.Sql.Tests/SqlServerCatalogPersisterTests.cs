/*
 * Unit tests for SqlServerCatalogPersister's query methods, each run over a fake adapter that
 * records the SQL text and parameters it is given and answers from one in-memory DataTable. The
 * Persister helper builds the persister with a stub configuration that answers three getters. It
 * then swaps the private lazy adapter by reflection. Each test reads the recorded _sql and
 * _parameters beside the objects the persister returns. xUnit makes a new instance of the class
 * for every test, so both fields start out null each time.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using Prirenor.Cloud.Catalog.Common;
using Prirenor.Cloud.Catalog.Common.Configuration;
using Prirenor.Cloud.Catalog.Common.Configuration.Interface;
using Prirenor.Cloud.Catalog.Common.Persistence;
using Prirenor.Cloud.Catalog.Common.Util;
using Prirenor.Cloud.Catalog.Server.Store.Sql;
using Xunit;
using EnvironmentType = Prirenor.Cloud.Catalog.Common.Enum.EnvironmentType;

namespace Prirenor.Cloud.Catalog.Server.Store.Sql.Tests
{
    public class SqlServerCatalogPersisterTests
    {
        /// <summary>
        /// Overwritten by the fake adapter on each call, so after a test these hold the last query
        /// sent; a null _sql means the persister never reached the adapter.
        /// </summary>
        private string _sql;
        private DatabaseQueryParameter[] _parameters;

        /// <summary>The persister as the factory builds it, with its adapter answering from an in-memory table.</summary>
        private SqlServerCatalogPersister Persister(DataTable rows, EnvironmentType environment = EnvironmentType.Development)
        {
            var configuration = Fake<ICatalogConfiguration>.Create((name, args) =>
            {
                switch (name)
                {
                    case "get_Provider": return DatabaseProvider.SqlServer;
                    case "get_UseTypesFromVersion_11_2": return false;
                    case "get_Environment": return environment;
                    default: throw new NotSupportedException(name);
                }
            }, out _);
            var persister = new SqlServerCatalogPersister(configuration, CatalogObjectBuilder.ForServer(new CatalogObjectBuilder.Options { Threshold = 1000, DefaultEncoding = ContentEncoding.UTF8 }));
            // The argument positions follow the adapter call the persister makes: args[0] is the
            // SQL text, args[1] the callback that maps rows, and args[2] the parameter array.
            var adapter = Fake<ISQLAdapter>.Create((name, args) =>
            {
                _sql = (string)args[0];
                _parameters = (DatabaseQueryParameter[])args[2];
                return ((Delegate)args[1]).DynamicInvoke(rows.CreateDataReader());
            }, out _);
            typeof(SqlServerCatalogPersister).GetField("_dataAdapter", BindingFlags.NonPublic | BindingFlags.Instance)
                .SetValue(persister, new Lazy<ISQLAdapter>(() => adapter));
            return persister;
        }

        /// <summary>
        /// Seven base columns in a fixed order, with any extra columns appended as ints, so a row
        /// lists its values for the base seven first and the extras after them.
        /// </summary>
        private static DataTable CatalogRows(params string[] extraColumns)
        {
            var table = new DataTable();
            table.Columns.Add("guidObject", typeof(Guid));
            table.Columns.Add("guidObjectParent", typeof(Guid));
            table.Columns.Add("objName", typeof(string));
            table.Columns.Add("objType", typeof(int));
            table.Columns.Add("objTypeName", typeof(string));
            table.Columns.Add("objContentResolved", typeof(byte[]));
            table.Columns.Add("contentFormat", typeof(int));
            foreach (var column in extraColumns) table.Columns.Add(column, typeof(int));
            return table;
        }

        // The references query of an object, its parameters, and the rows mapped back to catalog objects with content.
        [Fact]
        public void QueryReferencesSendsRootAndParentAsParametersAndMapsRows()
        {
            var root = Guid.NewGuid(); var parent = Guid.NewGuid(); var child = Guid.NewGuid();
            var rows = CatalogRows();
            rows.Rows.Add(parent, DBNull.Value, "Order", 5, "Entity", System.Text.Encoding.UTF8.GetBytes("{\"a\":1}"), (int)CatalogObjectBuilder.ContentPersistenceFormat.UTF8Text);
            // The child points at the parent and has DBNull content, which the test expects back
            // as null content on the mapped object.
            rows.Rows.Add(child, parent, "Customer", 5, "Entity", DBNull.Value, (int)CatalogObjectBuilder.ContentPersistenceFormat.UTF8Text);

            var result = Persister(rows).QueryReferences(root.ToString(), parent.ToString());

            Assert.Contains("c.guidObject = @parentId AND c.rootObject = @rootObject", _sql);
            // The root goes first and the parent second, and both are typed as UniqueIdentifier.
            Assert.Equal(new object[] { root, parent }, _parameters.Select(p => p.Value));
            Assert.All(_parameters, p => Assert.Equal(SqlDbType.UniqueIdentifier, p.Type));
            Assert.Equal("{\"a\":1}", result[parent].Content);
            Assert.Equal(parent, result[child].ParentId);
            Assert.Null(result[child].Content);
        }

        // As local: an object is in production when the environment is, or when its own mtdState says so.
        [Theory]
        [InlineData(EnvironmentType.Development, 0, false)]
        [InlineData(EnvironmentType.Production, 0, true)]
        [InlineData(EnvironmentType.Development, 2, true)]
        public void QueryAsLocalMarksProductionFromEnvironmentOrMetadataState(EnvironmentType environment, int state, bool expected)
        {
            var id = Guid.NewGuid();
            var rows = CatalogRows("mtdState");
            // contentFormat is 2 and the appended mtdState column takes the case's state; the
            // DBNull content keeps content decoding out of this test.
            rows.Rows.Add(id, DBNull.Value, "Order", 5, "Entity", DBNull.Value, 2, state);
            // The fake answers with the table whatever the SQL says, so any query text will do
            // here.
            var query = new ParameterizedQuery { Sql = "SELECT 1", Parameters = new List<DatabaseQueryParameter>() };

            var result = Persister(rows, environment).QueryAsLocal(Guid.NewGuid().ToString(), query);

            // The three cases are: Development with state 0 gives false, Production with state 0
            // gives true, and Development with state 2 gives true.
            Assert.Equal(expected, result[id].IsInProduction);
        }

        [Theory]
        [InlineData("", 1)]
        [InlineData("5d0f3a2e-0000-0000-0000-000000000001", -1)]
        public void GetObjectTreeRejectsMissingRootAndNegativeChangeset(string root, int lastChangeSetId)
        {
            // Both cases must fail validation: an empty root, and a well-formed root with
            // changeset -1.
            Assert.Throws<ApplicationException>(() => Persister(CatalogRows()).GetObjectTree(root, lastChangeSetId, 0));
            // A _sql that is still null shows the check runs before any query goes to the adapter.
            Assert.Null(_sql);
        }
    }
}
