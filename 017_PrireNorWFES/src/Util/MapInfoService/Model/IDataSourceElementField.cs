using Polly.Caching;

namespace PrireNor.WFES.Util.MapInfoService.Model
{
    /// <summary>
    /// Defines available operations for elements in the data mapping definition
    /// </summary>
    public interface IDataSourceElementField
    {
        /// <summary>
        /// The element type for this data source
        /// </summary>
        DataSourceElementType FieldType { get; set; }
    }
}
