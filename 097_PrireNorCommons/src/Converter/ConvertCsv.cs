/*
 * Builds a DataTable from delimited text. The first line supplies the column names, and each later
 * line becomes one row, with fields split on a single separator character that defaults to tab.
 * The StreamReader overload closes the reader whether it finishes or fails, and the string
 * overload reads the same way from a StringReader.
 */
using System;
using System.IO;
using System.Data;

namespace PrireNor.Commons.Converter
{
    public static class ConvertCsv
    {
        /// <summary>
        /// Converts a StreamReader object that contains CSV data into a DataTable
        /// </summary>
        /// <param name="csvContent">Stream with the csv data</param>
        /// <param name="tableName">The resulting table name</param>
        /// <param name="separator">Columns separator</param>
        public static DataTable ConvertFromCsvToDataTable(StreamReader csvContent, string tableName, char separator = '\t')
        {
            try
            {
                DataTable dtb = new DataTable(tableName);

                // Fields are split on the raw character, with no handling of quotes. On empty
                // input, ReadLine returns null and this call throws.
                foreach (string column in csvContent.ReadLine().Split(separator))
                {
                    dtb.Columns.Add(column);
                }

                string csvData = null;
                while ((csvData = csvContent.ReadLine()) != null)
                {
                    // The string array becomes the row's item array and fills columns by position.
                    // A line with more fields than there are columns makes Rows.Add throw
                    // ArgumentException.
                    dtb.Rows.Add(csvData.Split(separator));
                }

                return dtb;
            }
            finally 
            {
                // Runs whether parsing succeeds or throws, so the reader passed in is always
                // closed and cannot be reused by the caller.
                csvContent.Close();
                csvContent.Dispose();
            }
              
        }

        /// <summary>
        /// Converts a string that contains CSV data into a DataTable
        /// </summary>
        /// <param name="csvContentText">Text with the csv data</param>
        /// <param name="tableName">The resulting table name</param>
        /// <param name="separator">Columns separator</param>
        public static DataTable ConvertFromCsvToDataTable(string csvContentText, string tableName, char separator = '\t')
        {
            StringReader csvContent = new StringReader(csvContentText);
            DataTable dtb = new DataTable(tableName);

            foreach (string column in csvContent.ReadLine().Split(separator))
            {
                dtb.Columns.Add(column);
            }

            string csvData = null;
            while ((csvData = csvContent.ReadLine()) != null)
            {
                dtb.Rows.Add(csvData.Split(separator));
            }

            return dtb;
        }
    }
}
