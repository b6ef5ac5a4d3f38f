using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Reflection;
using Oracle.DataAccess.Client;
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.DA.Defs.OracleSpecific.UDTTypes;
using Prirenor.DA.Exceptions;
using Prirenor.DA.HighAvailability.Retry;
using Prirenor.Settings;
using Xunit;

namespace Prirenor.DA.Tests
{
    /// <summary>
    /// The data access layer (068) as the program uses it: the database configuration read from the
    /// PROVIDERTYPE/DSNDB settings, parameters, SQL text, application locks and the retry rules.
    /// No database server runs here; the Oracle stand-in refuses to open a connection, so the Oracle
    /// paths are followed up to the provider. Settings and the default configuration are static, so
    /// the tests run in one class and reset them.
    /// </summary>
    public class DataAccessTests : IDisposable
    {
        private const string OracleDsn = "Data Source=orcl;User ID=app;Password=";
        private const string SqlDsn = "Data Source=dbhost;Initial Catalog=BPM;User ID=app;Password=";

        public DataAccessTests()
        {
            CSettingsFactory.DefaultSettingsType = EAppSettingsSource.AppConfigFile;
        }

        public void Dispose()
        {
            CSettingsFactory.Clean();
            CConfiguration.Reset();
            CSettingsFactory.DefaultSettingsType = EAppSettingsSource.None;
        }

        private static void Configure(string providerType, string dsn)
        {
            CSettingsFactory.Initialize(new Hashtable { { "PROVIDERTYPE", providerType }, { "DSNDB", dsn } });
            CConfiguration.Reset();
        }

        private static IParameter TableOfIds(params int[] ids)
        {
            DataTable dt = TableParameter.CreateTableFromListParameterInt(ids.ToList());
            return ParameterFactory.CreateParameter("@ids", EDataType.Table, dt.Rows.Count, dt);
        }

        private static T Invoke<T>(object target, string method, params object[] args)
        {
            Type type = target.GetType();
            while (type.GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic) == null)
                type = type.BaseType;
            return (T)type.GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(target, args);
        }

        // Data access configuration. The settings name the provider and give the connection
        // string with an encrypted password; the default configuration decrypts it, parses the
        // parts and derives the separate transactionless connection.
        [Fact]
        public void DefaultConfiguration_FromSettings_DecryptsPasswordAndDerivesSpecialConnections()
        {
            Configure("Oracle", OracleDsn + CAppSettings.EncryptString("s3cret"));

            CConfiguration config = CConfiguration.DefaultConfiguration;

            Assert.Equal(EProviderType.Oracle, config.ProviderType);
            Assert.Contains("password=s3cret", config.ConnectionString, StringComparison.OrdinalIgnoreCase);
            Assert.Equal("app", config.Username);
            Assert.Equal("app", config.Database);
            Assert.Equal("orcl", config.Server);
            Assert.Equal(EDBAuthenticationType.Oracle, config.DBAuthenticationType);
            // Outside a web server the Oracle string gets the fixed desktop pool values.
            var adapted = new OracleConnectionStringBuilder(config.ConnectionString);
            Assert.Equal(30, adapted.ConnectionTimeout);
            Assert.Equal("False", adapted["Enlist"].ToString());
            Assert.Same(config.GetSpecialDBConfForTransactionlessQueries(), config.GetSpecialDBConfForTransactionlessQueries());

            Configure("MSSqlClient", SqlDsn + "pw");
            config = CConfiguration.DefaultConfiguration;
            Assert.Equal(EProviderType.SqlServer, config.ProviderType);
            Assert.Equal(EDBAuthenticationType.SQL, config.DBAuthenticationType);
            Assert.Equal("BPM", config.Database);
            Assert.Equal("SpecialDBConf_SchedulerQueue",
                new SqlConnectionStringBuilder(config.GetSpecialDBConfForSchedulerQueue().ConnectionString).ApplicationName);
        }

        // Parameter building. A list of ids goes in as a table parameter: on Oracle it is bound
        // as the user's BALISTTABLE collection of numbers; the query then reaches the provider,
        // which here cannot connect.
        [Fact]
        public void TableParameter_Oracle_BindsNumberCollectionAndRunsUpToTheProvider()
        {
            Configure("Oracle", OracleDsn + "pw");
            IDataProvider provider = CDAUtil.CreateDataProvider();
            IParameter ids = TableOfIds(7, 9);

            Assert.Equal("BALISTTABLE", ids.TypeName);
            var bound = Invoke<OracleParameter>(provider, "ConvertParameterToOracleParameter", ids);
            Assert.Equal(OracleDbType.Array, bound.OracleDbType);
            Assert.Equal("APP.BALISTTABLE", bound.UdtTypeName);
            Assert.Equal(new long[] { 7, 9 }, ((LongSet[])bound.Value).Select(s => s.ListNumber));

            provider.AddParameter(ids);
            var ex = Assert.Throws<ProviderException>(() => provider.RunQuery("SELECT idCase FROM WFCASE WHERE idCase IN (@ids)", "cases"));
            Assert.IsType<NotSupportedException>(ex.InnerException);
        }

        [Fact]
        public void TableParameter_SqlServer_IsAStructuredParameterOfTheIntegerListType()
        {
            Configure("MSSqlClient", SqlDsn + "pw");
            IDataProvider provider = CDAUtil.CreateDataProvider();
            IParameter ids = TableOfIds(7, 9);

            var bound = Invoke<SqlParameter>(provider, "ConvertParameterToSqlParameter", ids);
            Assert.Equal(SqlDbType.Structured, bound.SqlDbType);
            Assert.Equal("BAIntegerListType", bound.TypeName);
            Assert.Same(ids.Value, bound.Value);
        }

        // SQL building. A table parameter in the text becomes a select from it, in each
        // provider's form, and only once.
        [Theory]
        [InlineData("MSSqlClient", "SELECT * FROM T WHERE id IN (SELECT idValue from @ids) AND x = @idsOld")]
        [InlineData("Oracle", "SELECT * FROM T WHERE id IN (SELECT BAlistNumber from TABLE(@ids)) AND x = @idsOld")]
        public void ReplaceTableParameterName_RewritesTheListParameterOnce(string providerType, string expected)
        {
            Configure(providerType, providerType == "Oracle" ? OracleDsn + "pw" : SqlDsn + "pw");
            var parameters = new List<IParameter> { TableOfIds(1) };

            string sql = TableParameter.ReplaceTableParameterName("SELECT * FROM T WHERE id IN (@ids) AND x = @idsOld", parameters);

            Assert.Equal(expected, sql);
            Assert.Equal(expected, TableParameter.ReplaceTableParameterName(sql, parameters));
        }

        // Names that are reserved words are quoted in the provider's way (Oracle has no quote
        // characters and upper-cases them); the others stay as given.
        [Theory]
        [InlineData(EProviderType.SqlServer, "Order", "[Order]")]
        [InlineData(EProviderType.SqlServer, "Name", "Name")]
        [InlineData(EProviderType.Oracle, "level", "LEVEL")]
        [InlineData(EProviderType.Oracle, "Name", "Name")]
        public void GetQuotedName_QuotesReservedWordsOnly(EProviderType providerType, string name, string expected)
        {
            IDataProvider provider = CDatabaseFactory.getDatabaseFactory().createEmptyDataProvider(providerType);

            Assert.Equal(expected, provider.GetQuotedName(name));
        }

        // The column types written into DDL, and read back from the catalog, for each provider.
        [Theory]
        [InlineData(EProviderType.SqlServer, EDataType.Boolean, "BIT", null, null)]
        [InlineData(EProviderType.SqlServer, EDataType.Guid, "UNIQUEIDENTIFIER", null, null)]
        [InlineData(EProviderType.Oracle, EDataType.BigInt, "NUMBER", 19, 0)]
        [InlineData(EProviderType.Oracle, EDataType.Guid, "CHAR", 36, null)]
        [InlineData(EProviderType.Oracle, EDataType.OracleNumber, "NUMBER", null, null)]
        public void GetDBType_AndBack_ForEachProvider(EProviderType providerType, EDataType type, string dbType, object precisionOrLength, object scale)
        {
            IDataProvider provider = CDatabaseFactory.getDatabaseFactory().createEmptyDataProvider(providerType);

            Assert.StartsWith(dbType, provider.GetDBType(type));
            object length = dbType == "CHAR" ? precisionOrLength : null;
            object precision = dbType == "CHAR" ? null : precisionOrLength;
            if (type != EDataType.OracleNumber)
                Assert.Equal(type, provider.GetProviderType(dbType, length, precision, scale));
        }

        [Fact]
        public void GetChunkedInStatement_QuotesTextAndSplitsEveryThousandValues()
        {
            Assert.Equal("c IN ('a','O''Neil')", QueryHelper.GetChunkedInStatement(new[] { "a", "O'Neil" }, "c"));

            string sql = QueryHelper.GetChunkedInStatement(Enumerable.Range(1, 1001), "id");
            Assert.EndsWith(",1000) OR id IN (1001)", sql);
        }

        // Lock manager. Each provider has one shared manager; the Oracle lock is taken on a
        // transactionless connection, which the provider refuses here. Other providers have none.
        [Fact]
        public void AppLockManager_OracleLockGoesToTheProvider_OtherProvidersHaveNone()
        {
            Configure("Oracle", OracleDsn + "pw");
            IAppLockManager manager = AppLockManager.GetAppLockManager(EProviderType.Oracle);

            Assert.Same(manager, AppLockManager.GetAppLockManager(EProviderType.Oracle));
            Assert.NotSame(manager, AppLockManager.GetAppLockManager(EProviderType.SqlServer));
            Assert.Throws<NotSupportedException>(() => manager.GetLock("CaseLock_42", 5));
            Assert.Throws<ProviderException>(() => AppLockManager.GetAppLockManager(EProviderType.MSOleDb));
        }

        // The retry policies: only the provider's transient error numbers are retried, and the last
        // failure reaches the caller.
        [Theory]
        [InlineData(60, 3)]   // ORA-00060 deadlock: retried (2 retries, 3 calls)
        [InlineData(1, 1)]    // ORA-00001 unique constraint: not retried
        public void RetryDA_Oracle_RetriesOnlyTransientErrorNumbers(int oracleError, int expectedCalls)
        {
            var policy = (IProviderPolicy)Activator.CreateInstance(
                typeof(RetryDA).Assembly.GetType("Prirenor.DA.HighAvailability.Retry.OracleProviderPolicy"), true);
            Action<string, Action> run = new RetryDA(policy, false, 2).Execute(POLICY_TYPE.Query);
            int calls = 0;

            var ex = Assert.Throws<OracleException>(() => run("SELECT 1 FROM DUAL", () => { calls++; throw new OracleException(oracleError, "ORA"); }));

            Assert.Equal(oracleError, ex.Number);
            Assert.Equal(expectedCalls, calls);
        }
    }
}
