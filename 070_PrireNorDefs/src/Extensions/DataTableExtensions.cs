/*
 * Adds sorting and text filtering to DataTable. OrderBy sorts through the table's DefaultView and
 * copies the rows out in view order. FilterBy builds a case-insensitive LIKE expression from
 * column and value pairs, escaping special characters with EscapeLikeValue. It returns the
 * matching rows in a new table.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace PrireNor.Defs.Extensions
{
    public static class DataTableExtensions
    {
        public static DataTable OrderBy(this DataTable dataTable, string columnName)
        {
            if (string.IsNullOrEmpty(columnName))
            {
                return dataTable;
            }

            var dv = dataTable.DefaultView;
            // columnName is used as a DataView sort expression, so it may carry ASC or DESC or
            // list several comma-separated columns. The sort also stays set on the source table's
            // DefaultView.
            dv.Sort = columnName;

            return dv.ToTable();
        }

        public static DataTable FilterBy(this DataTable dataTable, IDictionary<string, string> filters)
        {
            if (filters == null || filters.Count == 0)
            {
                return dataTable;
            }

            // filters by contains case insent.
            var filter = string.Join(" and ", filters
                .Where(keyValue => dataTable.Columns.Contains(keyValue.Key) && !string.IsNullOrEmpty(keyValue.Value))
                .Select(keyValue => keyValue.Key + " LIKE '%" + EscapeLikeValue(keyValue.Value) + "%'"));

            // Every pair may be dropped, either for an unknown column or an empty value, which
            // leaves an empty expression. The table is then returned unchanged.
            if (string.IsNullOrEmpty(filter))
            {
                return dataTable;
            }

            // This changes CaseSensitive on the passed table itself, and it stays false after the
            // call.
            dataTable.CaseSensitive = false;
            DataRow[] rowsFiltered = dataTable.Select(filter);

            if (rowsFiltered.Any())
            {
                return rowsFiltered.CopyToDataTable();
            }

            // When nothing matches, an empty table with the passed table's schema is returned.
            return dataTable.Clone();
        }

        /// <summary>
        /// Wraps [, ], * and % in brackets so LIKE matches them literally. Single quotes are
        /// doubled so the value stays inside its quoted literal. For example, 50%'s becomes
        /// 50[%]''s.
        /// </summary>
        private static string EscapeLikeValue(string value)
        {
            var escaped = new StringBuilder(value.Length);
            foreach (var character in value)
            {
                if (character == '[' || character == ']' || character == '*' || character == '%')
                {
                    escaped.Append('[').Append(character).Append(']');
                }
                else if (character == '\'')
                {
                    escaped.Append("''");
                }
                else
                {
                    escaped.Append(character);
                }
            }
            return escaped.ToString();
        }
    }
}
