using System.Threading;
using Prirenor.DA;
using Prirenor.Injection.Attributes;
using Prirenor.MD.Persistence;

namespace Prirenor.MD.PersistenceServices.Catalog
{
    /// <summary>
    /// The database configuration of the current thread: the one a caller set on this thread
    /// (074's post deployment, 101's stakeholder helper switch databases so and restore the previous
    /// one), else the application's configuration that <see cref="PersistenceServiceModule"/> registers.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    public class DataBaseConfigurationProvider : IDataBaseConfigurationProvider
    {
        private readonly CConfiguration _configuration;
        private readonly ThreadLocal<CConfiguration> _threadConfiguration = new ThreadLocal<CConfiguration>();

        public DataBaseConfigurationProvider(CConfiguration configuration)
        {
            _configuration = configuration;
        }

        public CConfiguration GetDatabaseConfiguration()
        {
            return _threadConfiguration.Value ?? _configuration;
        }

        public void SetDatabaseConfiguration(CConfiguration cConfiguration)
        {
            _threadConfiguration.Value = cConfiguration;
        }

        public void DisposeDatabaseConfiguration()
        {
            _threadConfiguration.Value = null;
        }
    }
}
