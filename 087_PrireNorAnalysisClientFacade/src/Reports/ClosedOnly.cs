namespace PrireNor.Analysis.ClientFacade.Reports
{
    /// <summary>
    ///     Only closed cases in automation report.
    /// </summary>
    internal class ClosedOnly : ISourceTableGenerator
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
            // Drops the first two characters and prefixes PVCL, so PVOrders becomes PVCLOrders.
            // The result is a bare table name, not a parenthesized subquery.
            return "PVCL" + pvTable.Substring(2);
        }
    }
}
