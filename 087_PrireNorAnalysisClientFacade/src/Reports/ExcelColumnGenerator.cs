/*
 * Converts between spreadsheet column letters and 1-based column numbers.
 */
using System;
using System.Text;
using PrireNor.Defs;

namespace PrireNor.Analysis.ClientFacade.Reports
{

    class ExcelColumnGenerator
    {
        /// <summary>
        /// "Z" gives 26 + 1 = 27, which converts to "AA".
        /// </summary>
        public string GetNextStringSequence(string columName)
        {
            return ColumnNumberToColumnName(GetExcelColumnNumber(columName) + 1);
        }

        /// <summary>
        /// Base 26 with no zero digit: "AB" gives 1 * 26 + 2 = 28.
        /// </summary>
        public static int GetExcelColumnNumber(string columnName)
        {
            columnName = columnName.ToUpperInvariant();
            var sum = 0;

            for (var i = 0; i < columnName.Length; i++)
            {
                sum *= 26;
                sum += (columnName[i] - 'A' + 1);
            }

            return sum;
        }

        public static string ColumnNumberToColumnName(int value)
        {
            var sb = new StringBuilder();

            do
            {
                // Decrementing first maps 1..26 to A..Z: 28 becomes 27, giving B and quotient 1,
                // then A, so "AB".
                value--;
                value = Math.DivRem(value, 26, out int remnant);
                sb.Insert(0, Convert.ToChar('A' + remnant));
            }
            while (value > 0);

            return sb.ToString();
        }
    }
}
