using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.DataStore.Extract;
using Prirenor.Settings;
using Xunit;

namespace Prirenor.DataStore.Tests
{
    /// <summary>
    /// The data store's restore of a SQL Server backup (the part's Resources script), up to the
    /// statements the database receives.
    /// </summary>
    [Collection("Settings")] // it cleans the settings the extract tests set
    public class RestoreTests
    {
        [Fact]
        public void ARestoreReplacesTheDatabaseFromTheBackupFileWhileItIsSingleUser()
        {
            var db = FakeDatabase.Instance;
            db.Reset();
            try
            {
                new ExtractManager(null).DoRestore(new CConfiguration(EProviderType.SqlServer, "Data Source=dbhost;Initial Catalog=Mart"), "/backups/mart.bak");

                Assert.Equal(new[]
                {
                    "ALTER DATABASE [Mart] SET SINGLE_USER WITH ROLLBACK IMMEDIATE",
                    "RESTORE DATABASE [Mart] FROM DISK = N'/backups/mart.bak' WITH REPLACE",
                    "ALTER DATABASE [Mart] SET MULTI_USER WITH NO_WAIT",
                }, db.Statements.ConvertAll(s => s.Sql));
            }
            finally
            {
                db.Reset();
                CSettingsFactory.Clean();
            }
        }
    }
}
