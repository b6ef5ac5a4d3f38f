/*
 * Groups the collected array mapping elements with the values loaded for each one. Items starts
 * empty, so callers can add to it at once. ArrayElements and ArrayValues return the dictionary's
 * live key and value views, not copies.
 */
using System.Collections.Generic;

namespace PrireNor.WFES.Util.MapInfoService.Model
{
    public class ArrayContainer
    {
        public Dictionary<DataSourceElement, IDataSourceArrayValue> Items { get; set; }

        public IEnumerable<DataSourceElement> ArrayElements
        {
            get
            {
                return Items.Keys;
            }
        }

        public IEnumerable<IDataSourceArrayValue> ArrayValues
        {
            get
            {
                return Items.Values;
            }
        }

        public ArrayContainer()
        {
            Items = new Dictionary<DataSourceElement, IDataSourceArrayValue>();
        }
    }
}
