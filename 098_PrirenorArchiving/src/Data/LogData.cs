/*
 * Carries one query result table along with its table name and the column used to sort it.
 */
using System.Data;

namespace Prirenor.Archiving.Data
{
    internal struct LogData
    {
        public string TableName { get; internal set; }
        public string SortColumn { get; internal set; }
        public DataTable Data { get; internal set; }
    }
}
