using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.Reflection;
using Vision.DA;
using Vision.DA.AppTablesSchema;
using Vision.Defs;
using Vision.Settings;
using Xunit;

namespace Vision.DA.Tests
{
    /// <summary>
    /// The Vision data access layer (107) as the Vision trace and forms use it: the database
    /// configuration read from the PROVIDERTYPE/DSNDB settings, parameters, SQL text and the
    /// server checks, up to the provider. No database server runs here: the SQL Server client is
    /// pointed at a closed local port with a one-second timeout, and the Oracle stand-in refuses
    /// to connect. Settings and the default configuration are static, so the tests run in one class.
    /// </summary>
    public class DataAccessTests : IDisposable
    {
        private const string SqlDsn = "Data Source=127.0.0.1,1;Initial Catalog=BPM;User ID=app;Connect Timeout=1;Pooling=false;Password=";
        private const string OracleDsn = "Data Source=orcl;User ID=app;Password=";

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

        private static T InvokeStatic<T>(Type type, string method, params object[] args)
        {
            return (T)type.GetMethod(method, BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, args);
        }

        // Data access configuration. The settings name the provider and give the connection
        // string with an encrypted password; the default configuration decrypts it and parses it.
        [Fact]
        public void DefaultConfiguration_FromSettings_DecryptsPasswordAndParsesTheConnection()
        {
            Configure("MSSqlClient", SqlDsn + CAppSettings.EncryptString("s3cret"));

            CConfiguration config = CConfiguration.DefaultConfiguration;

            Assert.Equal(EProviderType.MSSqlClient, config.ProviderType);
            Assert.Contains("Password=s3cret", config.ConnectionString);
            Assert.Equal("app", config.Username);
            Assert.Equal("BPM", config.Database);
            Assert.Equal("127.0.0.1,1", config.Server);
            Assert.Equal(EDBAuthenticationType.SqlServer_DBAuth, config.DBAuthenticationType);
            Assert.Same(config, CConfiguration.DefaultConfiguration);
        }

        [Theory]
        [InlineData("MSSqlClient", "Data Source=db;Integrated Security=SSPI;", EDBAuthenticationType.SqlServer_WinAuth)]
        [InlineData("Oracle", OracleDsn + "pw", EDBAuthenticationType.Oracle_DBAuth)]
        public void DBAuthenticationType_FollowsProviderAndIntegratedSecurity(string provider, string dsn, EDBAuthenticationType expected)
        {
            Assert.Equal(expected, new CConfiguration(provider, dsn).DBAuthenticationType);
        }

        [Fact]
        public void DefaultConfiguration_WithoutOrWithBadProvider_Throws()
        {
            CSettingsFactory.Initialize(new Hashtable());
            CConfiguration.Reset();
            Assert.False(CConfiguration.IsDefaultConfigurationDefined);
            Assert.ThrowsAny<Exception>(() => CConfiguration.DefaultConfiguration);

            Assert.Throws<ArgumentException>(() => new CConfiguration("mssqlclient", SqlDsn));
        }

        // Parameters and SQL text. BuildInParameters registers one parameter per value and
        // returns their names for the IN list; the query then reaches SQL Server, which is not there.
        [Fact]
        public void SqlServer_InParametersAndQuery_ReachTheClientWhichFindsNoServer()
        {
            Configure("MSSqlClient", SqlDsn + "pw");
            IDataProvider provider = CDAUtil.CreateDataProvider();

            string names = CDAUtil.BuildInParameters(provider, "@id", EDataType.Int, 4, new[] { 7, 9 });

            Assert.Equal("@id0,@id1", names);
            Exception ex = Assert.ThrowsAny<Exception>(() => provider.RunQuery("SELECT idCase FROM WFCASE WHERE idCase IN (" + names + ")", "cases"));
            Assert.Contains(typeof(SqlException), Chain(ex));
            Assert.Throws<ArgumentException>(() => CDAUtil.BuildInParameters(provider, "id", EDataType.Int, 4, new[] { 1 }));
        }

        [Fact]
        public void Oracle_Query_IsRefusedByTheProvider()
        {
            Configure("Oracle", OracleDsn + "pw");
            IDataProvider provider = CDAUtil.CreateDataProvider();
            provider.AddParameter("@name", EDataType.VarChar, 50, "x");

            Exception ex = Assert.ThrowsAny<Exception>(() => provider.RunQuery("SELECT 1 FROM DUAL WHERE :name = 'x'", "t"));
            Assert.Contains(typeof(NotSupportedException), Chain(ex));
        }

        private static Type[] Chain(Exception ex)
        {
            var types = new System.Collections.Generic.List<Type>();
            for (; ex != null; ex = ex.InnerException) types.Add(ex.GetType());
            return types.ToArray();
        }

        // The column types of each provider, read back from the database type name.
        [Theory]
        [InlineData(EProviderType.MSSqlClient, EDataType.Boolean, "BIT")]
        [InlineData(EProviderType.MSSqlClient, EDataType.Guid, "UNIQUEIDENTIFIER")]
        [InlineData(EProviderType.MSSqlClient, EDataType.NText, "NTEXT")]
        [InlineData(EProviderType.Oracle, EDataType.Text, "CLOB")]
        [InlineData(EProviderType.Oracle, EDataType.Boolean, "NUMBER(1)")]
        [InlineData(EProviderType.Oracle, EDataType.NText, "NCLOB")]
        public void GetDBType_AndBack(EProviderType providerType, EDataType type, string dbType)
        {
            IDataProvider provider = CDAUtil.GetDummyProvider(providerType);
            Assert.Equal(dbType, provider.GetDBType(type));
            Assert.Equal(type, provider.GetProviderType(dbType, null, null, null));
        }

        // Server support rules (IsServerDbVersionSupport after reading the version).
        [Theory]
        [InlineData("8.00.2039", false)]          // 2000: never
        [InlineData("9.00.2047.00", false)]       // 2005 SP1: needs SP2
        [InlineData("9.00.3042.00", true)]        // 2005 SP2
        [InlineData("10.0.1600.22", false)]       // 2008 RTM: needs SP1
        [InlineData("11.0.2100.60", true)]        // 2012 RTM build
        [InlineData("12.0.2000.8", true)]         // 2014 RTM build
        public void SqlServerVersion_SupportRules(string version, bool supported)
        {
            var info = InvokeStatic<CServerDatabaseInformation>(typeof(CSqlDataProvider), "GetServerInformation", version, 0L);
            object[] args = { info, null };
            bool result = (bool)typeof(CSqlDataProvider).GetMethod("IsServerInformationSupportedForPrireNor", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, args);
            Assert.Equal(supported, result);
            Assert.Equal(supported, string.IsNullOrEmpty((string)args[1]));
        }

        [Fact]
        public void ServerVersionCheck_WithoutServer_IsNotSupportedWithMessage()
        {
            Configure("MSSqlClient", SqlDsn + "pw");
            IDataProvider provider = CDAUtil.CreateDataProvider();

            CServerDatabaseInformation info;
            string message;
            Assert.False(provider.IsServerDbVersionSupport(out info, out message));
            Assert.StartsWith("Could not obtain properties of SQL Server.", message);
            Assert.Equal(EServerVersion.Invalid, info.ServerVersion);
        }

        // The application table catalogue found by reflection over AppTables.
        [Fact]
        public void AppTables_Factory_FindsTablesWithIdsAndIdentities()
        {
            AppTableWithIdentity ruleLog = AppTables.Factory.GetTableWithIdentity("rulelog");
            Assert.Equal(104, ruleLog.Id);
            Assert.Equal("idRuleLog", ruleLog.IdentityColumn.ColumnName);

            AppTableWithIdentity alarm = AppTables.Factory.GetTableWithIdentity("ALARM");
            Assert.Equal(1, alarm.Id);
            Assert.Equal("Alarm", alarm.DisplayTableName);
            Assert.Equal(TableContentType.Data, alarm.ContentType);

            Assert.False(AppTables.Factory.TryGetTableWithPk("USERROLE", out _));
            Assert.Throws<Exception>(() => AppTables.Factory.GetTableWithIdentity("USERROLE"));
            Assert.Throws<Exception>(() => AppTables.Factory.CreateDummyAppTable("Alarm"));
        }
    }
}
