/*
 * Tests OracleCatalogPersister without a database. The builder's Oracle reader is checked for how
 * it turns rows into catalog objects. The persister's Query is checked for how it rewrites "?"
 * markers into Oracle bind names. Bad queries must fail before any connection is made. Query
 * throws NotSupportedException at the connection step, and the test then reads the rewritten text
 * from the query object, so the rewrite happens in place.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using Prirenor.Cloud.Catalog.Common;
using Prirenor.Cloud.Catalog.Common.Configuration;
using Prirenor.Cloud.Catalog.Common.Exceptions;
using Prirenor.Cloud.Catalog.Common.Persistence;
using Prirenor.Cloud.Catalog.Server.Store.Oracle;
using Xunit;

namespace Prirenor.Cloud.Catalog.Server.Store.Oracle.Tests
{
    // The Oracle catalog persister. No Oracle server runs here, so the provider stand-in refuses
    // to open; what runs before that (SQL rewriting, parameter conversion) and the mapping of rows to
    // catalog objects are tested.
    public class OracleCatalogPersisterTests
    {
        /// <summary>
        /// One workspace root shared by every test, passed to Query as a string.
        /// </summary>
        private static readonly Guid Root = Guid.NewGuid();

        private static OracleCatalogPersister NewPersister()
        {
            // The provider is set to Oracle explicitly; the connection string is never opened.
            var configuration = new CatalogConfiguration("Data Source=catalogdb;User Id=catalog;Password=secret") { Provider = DatabaseProvider.Oracle };
            return new OracleCatalogPersister(configuration, new CatalogObjectBuilder(new CatalogObjectBuilder.Options()));
        }

        [Fact]
        public void RowsOfACatalogQueryBecomeCatalogObjects()
        {
            // Columns are typed the way these Oracle rows arrive here: ids as strings and numbers
            // as decimal.
            var table = new DataTable();
            table.Columns.Add("guidObject", typeof(string));
            table.Columns.Add("objType", typeof(decimal));
            table.Columns.Add("objTypeName", typeof(string));
            table.Columns.Add("guidObjectParent", typeof(string));
            table.Columns.Add("objName", typeof(string));
            table.Columns.Add("objContentResolved", typeof(byte[]));
            table.Columns.Add("contentFormat", typeof(decimal));
            table.Columns.Add("changeSetId", typeof(decimal));
            Guid parent = Guid.NewGuid(), child = Guid.NewGuid();
            // The parent row has no parent and no resolved content, so both its ParentId and its
            // Content come back null.
            table.Rows.Add(parent.ToString(), 7m, "Form", DBNull.Value, "Main", DBNull.Value, 0m, 3m);
            // The child's content is big-endian UTF-16 bytes tagged UnicodeText, the form the
            // Oracle reader decodes.
            table.Rows.Add(child.ToString(), 7m, "Form", parent.ToString(), "Child",
                Encoding.BigEndianUnicode.GetBytes("{\"a\":1}"), (decimal)CatalogObjectBuilder.ContentPersistenceFormat.UnicodeText, 4m);

            var objects = new List<CatalogObject>();
            new CatalogObjectBuilder(new CatalogObjectBuilder.Options()).FromOracleDataReader(
                table.CreateDataReader(), objects, CatalogObjectBuilder.ContentTypeSerializer.Text, DatabaseProvider.Oracle);

            Assert.Equal(2, objects.Count);
            Assert.Null(objects[0].ParentId);
            Assert.Null(objects[0].Content);
            Assert.Equal(parent, objects[1].ParentId);
            Assert.Equal("Child", objects[1].Name);
            // Decimal column values come back as ints: 7m gives TypeId 7, and 4m gives ChangeSetId
            // 4.
            Assert.Equal(7, objects[1].TypeId);
            Assert.Equal("{\"a\":1}", objects[1].Content);
            Assert.Equal(4, objects[1].ChangeSetId);
        }

        [Fact]
        public void QueryRewritesMarkersToDistinctOracleBindNamesThenGoesToTheProvider()
        {
            var query = new ParameterizedQuery
            {
                Sql = "SELECT guidObject FROM t WHERE a = ? AND b = ? AND c = 'x?' AND d = ?",
                Parameters = new List<DatabaseQueryParameter>
                {
                    new DatabaseQueryParameter { Name = "id", Type = SqlDbType.VarChar, Value = "1" },
                    new DatabaseQueryParameter { Name = "id", Type = SqlDbType.Int, Value = 2 },
                    new DatabaseQueryParameter { Name = "aVeryLongParameterNameOfMoreThanThirty", Type = SqlDbType.UniqueIdentifier, Value = Root },
                }
            };

            // The stand-in provider cannot connect, which is the first thing after the rewrite.
            Assert.Throws<NotSupportedException>(() => NewPersister().Query(Root.ToString(), query));

            Assert.Equal("SELECT guidObject FROM t WHERE a = :id AND b = :id1 AND c = 'x?' AND d = :aVeryLongParameterNameOfMoreTh", query.Sql);
        }

        /// <summary>
        /// Each row gives the SQL, the type of its single parameter, and the exact exception type
        /// expected.
        /// </summary>
        public static IEnumerable<object[]> BadQueries()
        {
            // More "?" markers than parameters.
            yield return new object[] { "SELECT 1 FROM t WHERE a = ? AND b = ?", SqlDbType.VarChar, typeof(CatalogServiceException) };
            // A parameter type that has no Oracle counterpart.
            yield return new object[] { "SELECT 1 FROM t WHERE a = ?", SqlDbType.Variant, typeof(ApplicationException) };
        }

        [Theory]
        [MemberData(nameof(BadQueries))]
        public void BadQueriesFailBeforeReachingTheProvider(string sql, SqlDbType type, Type expected)
        {
            var query = new ParameterizedQuery
            {
                Sql = sql,
                Parameters = new List<DatabaseQueryParameter> { new DatabaseQueryParameter { Name = "a", Type = type, Value = "1" } }
            };

            Exception error = Record.Exception(() => NewPersister().Query(Root.ToString(), query));

            // Assert.IsType requires the exact type, not a derived one.
            Assert.IsType(expected, error);
        }
    }
}
