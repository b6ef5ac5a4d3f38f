/*
 * Declares the table storage calls as async operations that each take IEntityTable entities.
 * Single-entity writes and deletes return a string, reads and filters return a
 * RequestHandlerResponse, and the two batch operations, over entities or prepared BatchElement
 * items, report through a BatchHandlerResponse.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Prirenor.UtilCommon.Logger.CloudLog.Models;
using Prirenor.UtilCommon.Logger.CloudLog.Util;

namespace Prirenor.UtilCommon.Logger.CloudLog.Providers
{
    /// <summary>
    /// Calls of the table storage REST API (AzureTableStorageAPIHandler).
    /// </summary>
    public interface IAzureTableStorageApiHandler
    {
        string ConfigurationString { get; }
        Task<RequestHandlerResponse> Tables();
        Task<string> SaveItem(IEntityTable entity);
        Task<string> InsertOrReplaceItem(IEntityTable entity);
        Task<string> DeleteItem(IEntityTable entity);
        Task<RequestHandlerResponse> QueryEntity(IEntityTable entity);
        Task<RequestHandlerResponse> Filter(IEntityTable entity, string filter);
        Task<RequestHandlerResponse> ExistItemByRowKey(IEntityTable entity);
        Task<BatchHandlerResponse> SaveItems(List<IEntityTable> entities);
        Task<BatchHandlerResponse> PerformEntityGroupTransaction(List<BatchElement> batchElements);
    }
}
