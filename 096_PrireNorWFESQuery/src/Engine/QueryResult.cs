/*
 * Holds a query's result table and an overflow flag, and can cut a table down to one page. The
 * requested page's rows are copied into a structural clone, which records the full row count under
 * the TotalRows extended property.
 */
using System.Data;

namespace PrireNor.WFES.Query.Engine
{
    internal class QueryResult
    {
        #region Fields
        public DataTable Data;

        public bool TooMuchResults;
        #endregion
        #region Methods
        public DataTable PaginateResult(DataTable data, int currentPage, int pageSize)
        {
            return PaginateResult(data, currentPage, pageSize, false);
        }

        public DataTable PaginateResult(DataTable data, int currentPage, int pageSize, bool allData)
        {
            // Check parameter values
            if (allData)
            {
                // When all data is requested, the same table is returned, with any TotalRows
                // marker from an earlier pagination removed.
                if (data.ExtendedProperties.ContainsKey("TotalRows"))
                    data.ExtendedProperties.Remove("TotalRows");
                return data;
            }

            // Validate if having total results
            if (data.ExtendedProperties.ContainsKey("TotalRows") || (currentPage <= 1 && pageSize < 1))
            {
                // Reached when the table already carries TotalRows, or when the page is 1 or less
                // and the page size is below 1. In both cases the input is returned untouched.
                return data;
            }

            // For example, page 3 of size 10 over 25 rows starts at row 20, maxCount is clamped
            // from 30 to 25, rows 20 to 24 are copied, and TotalRows is 25.
            int rowsCount = (currentPage - 1) * pageSize;
            int maxCount = currentPage * pageSize;
            DataTable result = data.Clone();

            if (maxCount > data.Rows.Count)
            {
                maxCount = data.Rows.Count;
            }

            for (int i = rowsCount; i < maxCount; i++)
            {
                result.Rows.Add(data.Rows[i].ItemArray);
            }

            result.ExtendedProperties.Add("TotalRows", data.Rows.Count);
            return result;
        }
        #endregion
    }
}
