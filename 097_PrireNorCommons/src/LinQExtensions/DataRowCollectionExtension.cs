/*
 * Copies the rows of a DataRowCollection into a new List in collection order.
 */
using System.Collections.Generic;
using System.Data;

namespace PrireNor.Commons.LinQExtensions
{
    public static class DataRowCollectionExtension
    {
        public static List<DataRow> ToList(this DataRowCollection dataRowCollection) {
            // Starts with capacity 1 and grows as rows are added.
            List<DataRow> list = new List<DataRow>(1);
            foreach (DataRow row in dataRowCollection) {
                list.Add(row);
            }
            return list;
        }
    }
}
