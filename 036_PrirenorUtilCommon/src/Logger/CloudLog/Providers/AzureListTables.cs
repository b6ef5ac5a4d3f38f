/*
 * Deserialization shape for the table-list response; field names must match the JSON properties.
 */
using System.Collections.Generic;

namespace Prirenor.UtilCommon.Logger.CloudLog.Providers
{
    public class AzureTableItem
    {
        public string TableName;
    }

    public class AzureListTables
    {
        public List<AzureTableItem> value;
    }
}
