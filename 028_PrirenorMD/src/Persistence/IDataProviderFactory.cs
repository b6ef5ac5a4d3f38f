using Prirenor.DA;

namespace Prirenor.MD.Persistence
{
    /// <summary>
    /// Implements an abstract factory for IDataProvider instances
    /// </summary>
    public interface IDataProviderFactory
    {
        /// <summary>
        /// Returns a shared IDataProvider instance
        /// </summary>
        /// <returns>IDataProvider instance</returns>
        IDataProvider GetDataProvider();

        /// <summary>
        /// Gets a shared configuration for it is used to create
        /// the shared data provider.
        /// </summary>
        /// <returns>Configuration instance</returns>
        CConfiguration GetConfiguration();

        /// <summary>
        /// Returns an instance of IDataProvider that is not shared
        /// it is useful for special tasks like data import/export.
        /// </summary>
        /// <returns>IDataProvider instance</returns>
        IDataProvider CreateDataProvider(CConfiguration configuration);
    }
}
