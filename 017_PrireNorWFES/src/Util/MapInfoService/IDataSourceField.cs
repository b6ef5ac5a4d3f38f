using PrireNor.WFES.Util.MapInfoService.Model;
using Newtonsoft.Json.Linq;

namespace PrireNor.WFES.Util.MapInfoService
{
    /// <summary>
    /// Defines the available operations for Data Source Element Fields
    /// </summary>
    public interface IDataSourceField
    {
        /// <summary>
        /// Builds a field either from a JSON mapping token or from an xpath string.
        /// </summary>
        IDataSourceElementField CreateField(JToken jTokenField);

        IDataSourceElementField CreateField(string xpathValue);
    }
}
