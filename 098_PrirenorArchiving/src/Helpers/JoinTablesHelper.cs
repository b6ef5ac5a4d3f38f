using System.Collections.Generic;
using System.Data;

namespace Prirenor.Archiving.Helpers
{
    /// <summary>
    /// Helper class to miscellaneous operations of DataTable.
    /// </summary>
    public class JoinTablesHelper
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="JoinTablesHelper" /> class.
        /// </summary>
        public JoinTablesHelper()
        {
        }

        /// <summary>
        /// Join all tables of the list with all their rows in a new DataTable.
        /// </summary>
        /// <param name="tableName">Name of the table.</param>
        /// <param name="dataTableList">The data table list.</param>
        /// <returns>The new DataTable with ALL rows for all tables of the list.</returns>
        public static DataTable UnionAll(string tableName, IEnumerable<DataTable> dataTableList)
        {
            return JoinTables(tableName, dataTableList, true);
        }

        /// <summary>
        /// Join all tables of the list with distinct rows in a new DataTable.
        /// </summary>
        /// <param name="tableName">Name of the table.</param>
        /// <param name="dataTableList">The data table list.</param>
        /// <returns>The new DataTable with distinct rows for all tables of the list.</returns>
        public static DataTable UnionDistinct(string tableName, IEnumerable<DataTable> dataTableList)
        {
            return JoinTables(tableName, dataTableList, false);
        }

        private static DataTable JoinTables(string tableName, IEnumerable<DataTable> dataTableList, bool isUnionAll)
        {
            // With no non-null tables this stays null and null is returned.
            DataTable unionAllTable = null;

            foreach (var dataTable in dataTableList)
            {
                if (dataTable == null)
                {
                    continue;
                }

                if (unionAllTable == null)
                {
                    // The first table is copied with its schema and rows; for UnionDistinct its
                    // own duplicate rows are kept, and only later tables are checked against what
                    // is already collected.
                    unionAllTable = dataTable.Copy();
                }
                else
                {
                    CopyRowsInDestTable(unionAllTable, dataTable, isUnionAll);
                }
            }

            //WARN: Do not remove or move 
            // Set Modified and Added rows to Unchanged
            // for preventing duplicate rows on database
            unionAllTable?.AcceptChanges();

            return unionAllTable;
        }

        private static void CopyRowsInDestTable(DataTable destTable, DataTable srcTable, bool isUnionAll)
        {
            // Adding columns of the source table in the destination table
            foreach (DataColumn col in srcTable.Columns)
            {
                if (!destTable.Columns.Contains(col.ColumnName))
                {
                    // Columns missing from the destination are added untyped-constrained; earlier
                    // rows get DBNull in them.
                    destTable.Columns.Add(new DataColumn(col.ColumnName, col.DataType));
                }
            }

            foreach (DataRow srcRow in srcTable.Rows)
            {
                //if UNION ALL then add to dest table
                //or if doesn't exists the same row values in the dest table then add
                if (isUnionAll || !ExistsRowValuesInTable(destTable, srcRow))
                {
                    // Duplicated row of the secondary dataTable in the new dataTable.
                    DataRow destRow = destTable.NewRow();

                    // Copy values in new Row
                    destRow.BeginEdit();
                    foreach (DataColumn col in srcTable.Columns)
                    {
                        destRow[col.ColumnName] = srcRow[col];
                    }

                    destRow.EndEdit();

                    // Add the new Row in the table.
                    destTable.Rows.Add(destRow);
                }
            }
        }

        /// <summary>
        /// This is a linear scan over every destination row for each source row, so UnionDistinct
        /// costs rows×rows comparisons.
        /// </summary>
        private static bool ExistsRowValuesInTable(DataTable destTable, DataRow row)
        {
            var equalWholeRow = false;

            //find the same whole row in the dest table
            foreach (DataRow destRow in destTable.Rows)
            {
                //validate all columns are the same in this row of the destination table
                var equalThisRow = true;
                foreach (DataColumn col in row.Table.Columns)
                {
                    // DataRow cells hold DBNull, not null, so these null checks do not match
                    // missing values; DBNull equals DBNull via Equals.
                    if (row[col] == null && destRow[col.ColumnName] == null)
                    
                        //if both are null then go to next column
                        continue;
                    

                    // not equal then continue searching
                    if (row[col] == null || row[col].Equals(destRow[col.ColumnName])) continue;
                    // Only the source table's columns are compared, so a destination row with
                    // extra columns can still count as a match.
                    equalThisRow = false;
                    break;
                }

                if (!equalThisRow) continue;
                equalWholeRow = true;
                break;
            }

            return equalWholeRow;
        }

    }
}
