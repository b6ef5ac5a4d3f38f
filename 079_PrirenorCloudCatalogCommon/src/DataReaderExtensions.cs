namespace Prirenor.Cloud.Catalog.Common {
    using System;
    using System.Data;

    /// <summary>
    /// The data reader extensions.
    /// </summary>
    public static class DataReaderExtensions
    {
        /// <summary>
        /// Test if the column exist on the data reader.
        /// </summary>
        /// <param name="reader">
        /// The data reader.
        /// </param>
        /// <param name="columnName">
        /// The column name to test.
        /// </param>
        /// <returns>
        /// If the column exist on the data reader.
        /// </returns>
        public static bool ColumnExists(this IDataReader reader, string columnName)
        {
            // Returns false, not an exception, when the reader has no columns. The first match by
            // name wins; with no match the loop scans every field.
            for (var c = 0; c < reader.FieldCount; c++)
            {
                // The match ignores case and uses the invariant culture, so "ID" and "id" count as
                // the same column.
                if (reader.GetName(c).Equals(columnName, StringComparison.InvariantCultureIgnoreCase))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
