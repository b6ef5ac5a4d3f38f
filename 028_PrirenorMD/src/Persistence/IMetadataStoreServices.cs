using Prirenor.Catalog;

namespace Prirenor.MD.Persistence
{
    /// <summary>
    /// Data store getter service
    /// </summary>    
    public interface IMetadataStoreServices
    {
        /// <summary>
        /// Returns an instance of an IDataStore that handles
        /// the persistence of the specified meta data type.
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        IMetadataStore GetDataStore(Objects type);
    }
}
