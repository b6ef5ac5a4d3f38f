/*
 * Wraps a list so that CsvLogger can format it as one field; ToString joins the items with '|' and
 * escapes the result. The list must be IList<string>, or the cast throws.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace Prirenor.AutoTesting.Scenario.Logger
{
    internal class ListWriter
    {
        private readonly IList _list;

        public ListWriter(IList list)
        {
            _list = list;
        }

        public override string ToString()
        {
            var builder = new StringBuilder();
            var iList = (IList<string>)_list;
            foreach (var element in iList) 
            {
                builder.AppendFormat("{0}|", element);
            }
            // Drops the trailing '|', so items x and y give "x|y".
            if (builder.Length >= 1)
                builder.Length -= 1;
            return Utils.EscapeString(builder.ToString());
        }
    }
}
