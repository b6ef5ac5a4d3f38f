using Newtonsoft.Json.Linq;

namespace Prirenor.UtilCommon.Logger.CloudLog.Models
{
    /// <summary>
    /// A row of a table storage table: its keys, its table and its JSON body.
    /// </summary>
    public interface IEntityTable
    {
        string GetRowKey();
        string GetPartitionKey();
        string GetTableStorageName();
        JObject GetJsonStruct();
    }
}
