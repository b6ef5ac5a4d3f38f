using Microsoft.WindowsAzure.Storage.Table;

namespace PrireNor.Defs
{
    /// <summary>
    /// Represents an entity used for Azure Table Storage
    /// </summary>
    public class TableStorageSetting : TableEntity
    {
        /// <summary>
        /// Gets and sets the value for this setting
        /// </summary>
        public string SettingValue { get; set; }
    }
}
