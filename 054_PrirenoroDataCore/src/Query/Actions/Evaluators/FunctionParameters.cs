/*
 * Ordered list of named arguments that keeps insertion order and allows duplicate keys. Values
 * returns only the argument values, in the same order, as a new array.
 */
using System.Collections.Generic;
using System.Linq;

namespace Prirenor.oData.Core.Query.Actions.Evaluators
{
    internal class FunctionParameters : List<KeyValuePair<string, object>>
    {
        internal void Add(string key, object value)
        {
            Add(new KeyValuePair<string, object>(key, value));
        }
        internal object[] Values
        {
            get
            {
                return this.Select(i => i.Value).ToArray();
            }
        }
    }
}
