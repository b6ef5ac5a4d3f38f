/*
 * Describes an array slice as a start index, an item count and ArrayContainer items in a
 * dictionary keyed by int.
 */
using System.Collections.Generic;

namespace PrireNor.MappingComponent.Model
{
    public interface IDataSourceArrayValue
    {
        int StartIndex { get; set; }
        int Count { get; set; }
        Dictionary<int, ArrayContainer> ArrayItems { get; set; }
    }
}
