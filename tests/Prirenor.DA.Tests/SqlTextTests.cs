/*
 * Tests how the data access layer writes SQL text and resolves its configuration. Settings,
 * CConfiguration and the server-application switch are static, so the constructor picks the
 * app-config settings source, and Dispose clears settings, configuration and source after each
 * test. Provider() loads PROVIDERTYPE and DSNDB into the settings and builds a data provider from
 * them. The assembly attribute stops test classes from running in parallel, because they share
 * this static state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Prirenor.DA.Defs;
using Prirenor.Settings;
using Xunit;

// The settings, the default configuration and the web check are static and shared with
// DataAccessTests, so the classes do not run side by side.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Prirenor.DA.Tests
{
    /// <summary>
    /// The data access layer's SQL text. Settings and the default configuration are static;
    /// each test resets them as DataAccessTests does.
    /// </summary>
    public class SqlTextTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so this runs before every test and Dispose
        /// runs after it.
        /// </summary>
        public SqlTextTests()
        {
            CSettingsFactory.DefaultSettingsType = EAppSettingsSource.AppConfigFile;
        }

        public void Dispose()
        {
            CSettingsFactory.Clean();
            CConfiguration.Reset();
            CSettingsFactory.DefaultSettingsType = EAppSettingsSource.None;
        }

        private static IDataProvider Provider(string providerType, string dsn)
        {
            CSettingsFactory.Initialize(new Hashtable { { "PROVIDERTYPE", providerType }, { "DSNDB", dsn } });
            // The reset after Initialize makes CreateDataProvider build from these values rather
            // than from an earlier test's configuration.
            CConfiguration.Reset();
            return CDAUtil.CreateDataProvider();
        }

        // The row limit must apply after the query's own ORDER BY.
        [Fact]
        public void ReplaceTopSentence_Oracle_WrapsTheOrderedQuery()
        {
            // The query is wrapped whole, ORDER BY included, and rownum is applied outside it. A
            // rownum filter inside would cut rows before they are sorted.
            string sql = COracleDatabaseConstants.Instance.replaceTopSentence("SELECT idKey FROM T WHERE a = 1 order by spOrder", 1);

            Assert.Equal("SELECT * FROM (SELECT idKey FROM T WHERE a = 1 order by spOrder) WHERE rownum <= 1", sql);
        }

        [Fact]
        public void ReplaceTopSentence_SqlServer_ReplacesAnExistingTop()
        {
            // An existing TOP 5 becomes TOP 10. The double space is part of the output, and the
            // comparison is exact.
            Assert.Equal("SELECT TOP 10  a FROM T", CSqlDatabaseConstants.Instance.replaceTopSentence("SELECT TOP 5 a FROM T", 10));
        }

        // A '?' as the first placeholder used to loop for ever; a repeated name gets a counter.
        [Fact]
        public void ReplaceQueryParameters_Oracle_NamesPositionalPlaceholders()
        {
            var parameters = new List<IParameter> { new COracleParameter("p", EDataType.Int, 4, 1), new COracleParameter("p", EDataType.Int, 4, 2) };
            // ReplaceQueryParameters is private and static, so it is reached by reflection;
            // renaming it or changing its parameters breaks this lookup.
            var method = typeof(COracleDataProviderBase).GetMethod("ReplaceQueryParameters", BindingFlags.Static | BindingFlags.NonPublic);

            var run = Task.Run(() => (string)method.Invoke(null, new object[] { "select * from t where a=? and b=?", parameters }));

            // Running on a task with a 10-second wait makes a hang fail the test instead of
            // blocking the run.
            Assert.True(run.Wait(TimeSpan.FromSeconds(10)));
            // Both parameters are named p, so the first placeholder becomes :p and the second :p1.
            Assert.Equal("select * from t where a=:p and b=:p1", run.Result);
        }

        // Numbers written into SQL text keep a period under a culture with a decimal comma.
        [Fact]
        public void NumbersInSqlText_UseAPeriod_UnderACommaCulture()
        {
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            // Under de-DE, 1.5 formats as "1,5", so any culture-dependent formatting in the SQL
            // builders fails these assertions.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                Assert.Equal("1.5", Provider("MSSqlClient", "Data Source=dbhost;Initial Catalog=BPM;User ID=app;Password=pw").GetQuotedValue(1.5m));

                var oracle = (COracleDataProviderBase)Provider("Oracle", "Data Source=orcl;User ID=app;Password=pw");
                var table = new DataTable("T");
                table.Columns.Add("id", typeof(int));
                table.Columns.Add("amount", typeof(decimal));
                table.Rows.Add(1, 1.5m);
                // The int and decimal columns are written unquoted, as VALUES(1,1.5).
                Assert.Contains("VALUES(1,1.5)", oracle.GetMasiveInsertFromDatatable(table));
                Assert.Equal("2.25", oracle.GetQuotedValue(2.25d));
            }
            finally
            {
                // The culture is restored in finally because the thread goes on to run other
                // tests.
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        // Register then Unregister ends the thread's measurement; a nested pair keeps it until the
        // outer Unregister.
        [Fact]
        public void Chrono_UnregisterEndsTheThreadsMeasurement()
        {
            CChrono.Register();
            CChrono.Register();
            CChrono.Unregister();
            // After the inner Unregister the outer Register still holds, so Counters stays set.
            Assert.NotNull(CChrono.Counters);

            CChrono.Unregister();
            Assert.Null(CChrono.Counters);
        }

        [Fact]
        public void DBAuthenticationType_IntegratedSecurityFalse_IsSql()
        {
            // Integrated Security=false with a user and password gives SQL authentication.
            var config = new CConfiguration(EProviderType.SqlServer, "Data Source=dbhost;Initial Catalog=BPM;Integrated Security=false;User ID=app;Password=pw");

            Assert.Equal(EDBAuthenticationType.SQL, config.DBAuthenticationType);
        }

        // Connection strings differing only in case share one configuration.
        [Fact]
        public void CustomDataProvider_ConnectionStringInOtherCase_SharesTheConfiguration()
        {
            // The call loads settings and a configuration before the factory is requested.
            Provider("MSSqlClient", "Data Source=dbhost;Initial Catalog=BPM;User ID=app;Password=pw");
            var factory = CDatabaseFactory.getDatabaseFactory();

            var first = factory.createCustomDataProvider(EProviderType.SqlServer, "Data Source=Other;Initial Catalog=X;User ID=u;Password=p").DatabaseConfiguration;
            var second = factory.createCustomDataProvider(EProviderType.SqlServer, "data source=other;initial catalog=x;user id=u;password=p").DatabaseConfiguration;

            // Same, not Equal: the two connection strings differ only in case and return the very
            // same configuration object.
            Assert.Same(first, second);
        }

        [Fact]
        public void IsServerApplicationForced_DecidesTheWebCheck()
        {
            try
            {
                // The switch is a static nullable flag; setting it to true forces
                // GetIsServerApplication to true, and EnsureNotInAppWeb then throws
                // ProviderException.
                CDAUtil.IsServerApplicationForced = true;

                Assert.True(CDAUtil.GetIsServerApplication());
                Assert.Throws<Exceptions.ProviderException>(() => CDAUtil.EnsureNotInAppWeb());
            }
            finally
            {
                // Resetting it to null in finally keeps the forced value out of later tests.
                CDAUtil.IsServerApplicationForced = null;
            }
        }

        [Fact]
        public void ConfigurationTables_BuiltSeparatelyWithEqualRelations_AreEqual()
        {
            var table = new DataTable("T");
            // Two separate values are built from the same table and key names, and each gets its
            // own equal relation.
            GlobalDataAdapter.sConfigurationTable first = new GlobalDataAdapter.sConfigurationTable(table, "id", "guid"), second = new GlobalDataAdapter.sConfigurationTable(table, "id", "guid");
            first.AddRelation(new GlobalDataAdapter.sConfigurationRelation("R", "idR", "guidR"));
            second.AddRelation(new GlobalDataAdapter.sConfigurationRelation("R", "idR", "guidR"));

            // The == operator and Equals are separate members, so both are checked.
            Assert.True(first == second);
            Assert.True(first.Equals(second));
        }
    }
}
