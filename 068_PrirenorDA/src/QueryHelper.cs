using System;
using System.Collections.Generic;
using System.Text;

namespace Prirenor.DA
{
    public static class QueryHelper
    {

        /// <summary>
        /// Builds "col IN (...)" with at most 1000 values per list, joined by OR. Example: 2500
        /// values give three lists of 1000, 1000 and 500. OR binds looser than AND, so wrap the
        /// result in parentheses when combining it with other conditions.
        /// </summary>
        public static string GetChunkedInStatement<T>(IEnumerable<T> filterList, string columnName)
        {
            StringBuilder builder = new StringBuilder();
            string delimiter = "";
            string separator = ",";

            // Quotes are used when T is string, Guid or object, since each of these can hold a
            // string or Guid value.
            if (typeof(T).IsAssignableFrom(typeof(string)) || typeof(T).IsAssignableFrom(typeof(System.Guid)))
            {
                delimiter = "\'";
            }

            IEnumerator<T> eFilterList = filterList.GetEnumerator();
            int count = 0;
            builder.Append(columnName + " IN (");
            while (eFilterList.MoveNext())
            {
                //in has a limit of 1000 elements.
                //we cut the in list if we have more than 1000 elements.
                if (count % 1000 == 0)
                {
                    if (count > 0)
                    {
                        //in has a limit of 1000 elements.
                        //we cut the in list if we have more than 1000 elements.
                        builder.Append(") OR " + columnName + " IN (");
                    }
                }
                else
                {
                    builder.Append(separator);
                }

                builder.Append(delimiter);
                if (delimiter.Length > 0)
                {
                    // Single quotes inside a value are doubled so the value stays one SQL literal;
                    // e.g. O'Neil becomes 'O''Neil'.
                    builder.Append(Convert.ToString(eFilterList.Current).Replace("'", "''"));
                }
                else
                {
                    builder.Append(eFilterList.Current);
                }
                builder.Append(delimiter);
                count++;
            }
            // An empty sequence yields "col IN ()".
            builder.Append(")");
            return builder.ToString();
        }

    }

}
