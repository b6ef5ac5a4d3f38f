/*
 * Holds one array's resolved values: a start index, its xpaths, an item count, and per-item nested
 * containers keyed by index. The list and dictionary start empty, and StartIndex and Count start
 * at zero.
 */
using System.Collections.Generic;

namespace PrireNor.WFES.Util.MapInfoService.Model
{
    public class DataSourcePrirenorArrayValue : IDataSourceArrayValue
    {
        public int StartIndex { get; set; }

        public List<string> ArrayXpaths { get; set; }

        public int Count { get; set; }

        public Dictionary<int, ArrayContainer> ArrayItems { get; set; }

        public DataSourcePrirenorArrayValue()
        {
            ArrayXpaths = new List<string>();
            ArrayItems = new Dictionary<int, ArrayContainer>();
        }
    }
}
