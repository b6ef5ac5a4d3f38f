/*
 * Deserialization shape for a query response whose rows are in the value array.
 */
using System.Collections.Generic;

namespace Prirenor.UtilCommon.Logger.CloudLog.Providers
{
    public class AzureQueryItems<T>
    {
        public List<T> value;
    }
}
