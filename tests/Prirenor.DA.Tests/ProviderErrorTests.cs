using System;
using System.Data.SqlClient;
using System.Reflection;
using Oracle.DataAccess.Client;
using Prirenor.DA.Defs;
using Prirenor.DA.Exceptions;
using Xunit;

namespace Prirenor.DA.Tests
{
    /// <summary>Connection string properties, provider errors and message capture.</summary>
    public class ProviderErrorTests
    {
        private const string SqlDsn = "Data Source=127.0.0.1,1;Initial Catalog=BPM;User ID=app;Connect Timeout=1;Pooling=false;Password=pw";

        /// <summary>A value holding '=' (a padded encoded password) keeps the properties after it paired.</summary>
        [Fact]
        public void GetCustomProviderProps_ValueWithEqualsSign_KeepsTheOtherProperties()
        {
            Assert.Equal("Connect Timeout=5;", CConfiguration.GetCustomProviderProps("Data Source=db;Password=cGFzc3dvcmQ=;Connect Timeout=5;"));
        }

        /// <summary>An Oracle primary key error (ORA-00001) is raised as an integrity constraint error.</summary>
        [Fact]
        public void OraclePrimaryKeyError_IsAnIntegrityConstraintError()
        {
            MethodInfo throwException = typeof(COracleDataProviderBase).GetMethod("ThrowException", BindingFlags.Static | BindingFlags.NonPublic);

            var ex = Assert.Throws<TargetInvocationException>(() => throwException.Invoke(null, new object[] { new OracleException(1, "ORA-00001: unique constraint (APP.PK_WFCASE) violated") }));

            Assert.IsType<IntegrityConstraintException>(ex.InnerException);
        }

        /// <summary>With message capture on, a server that cannot be reached is reported as such.</summary>
        [Fact]
        public void SqlServer_MessageCaptureAndNoServer_ReportsTheConnectionError()
        {
            var provider = new CSqlDataProvider(new CConfiguration(EProviderType.SqlServer, SqlDsn)) { EnabledMessageInfo = true };

            Exception ex = Assert.ThrowsAny<Exception>(() => provider.ExecuteQuery("UPDATE WFCASE SET idCase = 1"));

            Assert.IsNotType<NullReferenceException>(ex);
            Assert.IsType<SqlException>(ex.InnerException);
        }
    }
}
