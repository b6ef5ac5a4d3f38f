using System.Collections.Generic;
using Prirenor.DA;
using Prirenor.DA.Defs;

namespace PrireNor.WFES.Query.DA
{
    using System;

    internal sealed class WFEODSDataExtensions
    {
        /// <summary>
        /// Adds a list of parameters.
        /// </summary>
        /// <param name="provider">The provider.</param>
        /// <param name="dataType">Type of the data.</param>
        /// <param name="paramName">Name of the param.</param>
        /// <param name="groupSize">Size of the group.</param>
        /// <param name="list">The list.</param>
        internal static List<String> AddListParameters<T>(IOdsDataProvider provider, EDataType dataType, string paramName, int groupSize, List<T> list)
        {
            List<String> result = new List<String>();
            // Rounds the count up to the next multiple of the group size, always adding at least
            // one slot: 3 items give 10, 10 items give 20, 0 items give 10.
            groupSize = (list.Count + groupSize) / groupSize * groupSize;
            IEnumerator<T> enumerator = list.GetEnumerator();
            T last = default(T); //It's best than just using the object
            for (int i = 0; i < groupSize; i++)
            {
                if (enumerator.MoveNext())
                {
                    // Extra slots repeat the last value so the IN list needs no extra parameters;
                    // with an empty list they hold default(T).
                    last = enumerator.Current;
                }
                provider.AddParameter(paramName + i, dataType, 0, last);
                result.Add(paramName + i);
            }
            return result;
        }
    }
}
