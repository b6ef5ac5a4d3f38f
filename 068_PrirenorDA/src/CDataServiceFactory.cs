namespace Prirenor.DA
{
    /// <summary>
    /// Abstract data provider factory.
    /// </summary>
    public abstract class CDataServiceFactory
    {
        /// <summary>
        /// Gets database service factory instance.
        /// </summary>
        /// <returns>IDataServiceFactory instance.</returns>
        public static IDataServiceFactory getDatabaseFactory() {
            // Returns the single CDatabaseFactory instance, exposed only through the interface.
            return CDatabaseFactory.getDatabaseFactory();
        }
    }
}
