using PrireNor.Defs;

namespace PrireNor.Analysis.ClientFacade.Reports
{
    /// <summary>
    /// Reads dimensions and their items, filtered by the caller's credential.
    /// </summary>
    public interface IDimensionManager
    {
        /// <summary>
        /// Returns the all the dimension.
        /// </summary>
        DimensionModel GetAllDimensions(int processId, ICredential credential);
        
        /// <summary>
        /// Returns the all the sensors' dimension.
        /// </summary>
        DimensionModel GetSensorsDimensions(int processId, ICredential credential);
        
        /// <summary>
        /// Returns the all the system dimension.
        /// </summary>
        DimensionModel GetSystemDimensions(ICredential credential);

        /// <summary>
        /// Returns the dimension items by id.
        /// </summary>
        /// <param name="dimension">
        ///   The dimension.
        /// </param>
        /// <param name="credential">
        ///   The credential.
        /// </param>
        /// <returns>
        ///   The dimension items.
        /// </returns>
        DimensionItemModel GetItemsByDimensionId(DimensionFilter dimension, ICredential credential);
        
        /// <summary>
        /// Returns the dimension items by guid.
        /// </summary>
        /// <param name="dimension">
        ///   The dimension.
        /// </param>
        /// <param name="credential">
        ///   The credential.
        /// </param>
        /// <returns>
        ///   The dimension items.
        /// </returns>
        DimensionItemModel GetItemsByDimensionGuid(DimensionFilter dimension, ICredential credential);
    }
}
