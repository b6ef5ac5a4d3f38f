using System.Threading;
using Prirenor.DA;
using Prirenor.MD.PersistenceServices.Catalog;
using Xunit;

namespace Prirenor.MD.PersistenceServices.Tests
{
    public class DataBaseConfigurationProviderTests
    {
        /// <summary>
        /// The data provider factory hands out the application's database unless this thread switched
        /// to another one (074's post deployment sets the target and restores the previous one after).
        /// </summary>
        [Fact]
        public void A_database_switched_on_one_thread_is_not_seen_by_the_others_and_is_undone_by_dispose()
        {
            var application = new CConfiguration("MSSqlClient", "Data Source=apphost;Initial Catalog=App");
            var target = new CConfiguration("MSSqlClient", "Data Source=targethost;Initial Catalog=Target");
            var provider = new DataBaseConfigurationProvider(application);
            var factory = new DataProviderFactory(provider, new DataProviderProvider());

            provider.SetDatabaseConfiguration(target);

            CConfiguration onOtherThread = null;
            var other = new Thread(() => onOtherThread = factory.GetConfiguration());
            other.Start();
            other.Join();

            Assert.Same(target, factory.GetConfiguration());
            Assert.Same(application, onOtherThread);
            provider.DisposeDatabaseConfiguration();
            Assert.Same(application, factory.GetConfiguration());
        }
    }
}
