using System.Data;
using Oracle.DataAccess.Client;

namespace Vision.DA
{
    /// <summary>
    /// Represents a fill data service for Oracle
    /// </summary>
    public interface IOracleFillService
    {
        /// <summary>
        /// Fills a DataSet with the result of a query using an Oracle command
        /// </summary>
        void Fill(DataSet oDs, OracleCommand oCmd, string sTableName, bool forceFillWithOracleNumber);

        /// <summary>
        /// Fills a DataSet with the result of a query using an Oracle command
        /// </summary>
        void Fill(DataSet oDs, OracleCommand oCmd, string sTableName);
    }
}
