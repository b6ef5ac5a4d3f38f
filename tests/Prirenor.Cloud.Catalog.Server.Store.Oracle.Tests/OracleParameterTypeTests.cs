using System.Data;
using Oracle.DataAccess.Client;
using Xunit;

namespace Prirenor.Cloud.Catalog.Server.Store.Oracle.Tests
{
    // How SQL Server parameter types are bound for Oracle.
    public class OracleParameterTypeTests
    {
        [Fact]
        public void AFloatParameterIsBoundInDoublePrecision()
        {
            // SQL Server's float is 8 bytes; binding it as Single would drop digits.
            Assert.Equal(OracleDbType.Double, TypeConvertor.ToOracleDbType(SqlDbType.Float));
        }
    }
}
