using PrireNor.WFES.Util.MapInfoService.Model;

namespace PrireNor.WFES.Util.MapInfoService
{
    /// <summary>
    /// Defines the operations available for data source element processors
    /// </summary>
    public interface IDataSourceProcessor
    {
        /// <summary>
        /// xpathContext is optional and defaults to null when no model context applies.
        /// </summary>
        string Process(DataSourceElement element, string xpathContext = null);
    }
}
