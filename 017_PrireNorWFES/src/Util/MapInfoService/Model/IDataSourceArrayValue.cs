using System.Collections.Generic;

namespace PrireNor.WFES.Util.MapInfoService.Model
{
    /// <summary>
    /// Defines the source array elements
    /// </summary>
    public interface IDataSourceArrayValue
    {
        /// <summary>
        /// Specifies the starting index for the source array
        /// </summary>
        int StartIndex { get; set; }

        /// <summary>
        /// Specifies the number of items in the source array
        /// </summary>
        int Count { get; set; }

        /// <summary>
        /// The source array items
        /// </summary>
        Dictionary<int, ArrayContainer> ArrayItems { get; set; }
    }
}
