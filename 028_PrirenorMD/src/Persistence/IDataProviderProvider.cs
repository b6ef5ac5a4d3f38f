using Prirenor.DA;

namespace Prirenor.MD.Persistence
{
    /// <summary>
    /// Data provider provider, it holds a thread's data provider instance, this type 
    /// of providers should be created on a per thread basis.
    /// </summary>  
    public interface IDataProviderProvider
    {
        /// <summary>
        /// Returns the current thread's data provider if available,
        /// and null if there is not one.
        /// </summary>
        /// <returns></returns>
        IDataProvider GetDataProvider();

        /// <summary>
        /// Get command timeout query
        /// </summary>
        int GetCommandTimeOut();

        /// <summary>
        /// Sets the current thread's data provider
        /// </summary>
        /// <param name="dataProvider">A non null instance</param>
        void SetDataProvider(IDataProvider dataProvider);

        /// <summary>
        /// Clear or initialize the data provider for this thread
        /// </summary>
        void ClearDataProvider();
    }
}
