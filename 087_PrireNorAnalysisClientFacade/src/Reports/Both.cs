#region

using System.Globalization;

#endregion

namespace PrireNor.Analysis.ClientFacade.Reports
{
    /// <summary>
    ///     Active and closed cases in automation report.
    /// </summary>
    internal class Both : ISourceTableGenerator
    {
        /// <summary>
        ///     Gets the table source query.
        /// </summary>
        /// <param name="pvTable">The pv table.</param>
        /// <returns>
        ///     Source SQL for tables used in FROM automation table clause
        /// </returns>
        public string GetSourceTableQuery(string pvTable)
        {
            // Replace prefix
            string clTable = "PVCL" + pvTable.Substring(2);

            // PVOrders pairs with PVCLOrders, and names shorter than two characters throw. UNION
            // ALL keeps duplicates and needs matching columns in the same order; the parentheses
            // let the caller add an alias.
            return string.Format(CultureInfo.InvariantCulture, " (SELECT * FROM {0} UNION ALL SELECT * FROM {1}) ", pvTable, clTable);
        }
    }
}
