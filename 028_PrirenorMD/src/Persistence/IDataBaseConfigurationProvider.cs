using Prirenor.DA;

namespace Prirenor.MD.Persistence
{
    /// <summary>
    /// Database configuration provider, this type of providers should be created
    /// on a per thread basis.
    /// </summary>  
    public interface IDataBaseConfigurationProvider
    {
        /// <summary>
        /// Returns the current thread's database configuration if available,
        /// and null if there is not one.
        /// </summary>
        CConfiguration GetDatabaseConfiguration();

        /// <summary>
        /// Sets the current thread's database configuration
        /// </summary>
        void SetDatabaseConfiguration(CConfiguration cConfiguration);

        /// <summary>
        /// Dispose the instance of the current database configuration
        /// </summary>
        void DisposeDatabaseConfiguration();
    }
}
