/*
 * Report query that counts solved tramites per subtramite code and name, split into on-time and
 * overdue closures and ordered by total, largest first. It has no code placeholder, so only the
 * join and filter text at {0}, {3} and {4} narrow it.
 */
using Prirenor.DataStore.Reports.Filters;

namespace Prirenor.DataStore.Reports.Reports.ClosedReportTramite
{
    class TramiteClosedBarChartDA : BaseReportDA, IReportDA
    {
        protected override string BasicQuery()
        {
            // The subtramite name and code columns are returned under the aliases
            // tipotramiteNombre and tipotramiteCodigo, so anything that reads the result by column
            // name must use those aliases. Example: 4 rows on time and 1 overdue for one code give
            // ClosedOnTime 4 and ClosedOnOverdue 1, and that code ranks by 5. UNION drops no row,
            // because each grouped branch row has a nonzero count in its own column.
            return @"SELECT   SUM(ot.ClosedOnTime)    AS ClosedOnTime,
          SUM(ot.ClosedOnOverdue) AS ClosedOnOverdue,
          ot.tipotramiteNombre,
          ot.tipotramiteCodigo
  FROM   (
            SELECT  COUNT(ft.Id) AS ClosedOnTime,
                    0                       AS ClosedOnOverdue,
                    dt.subtramitenombre     AS tipotramiteNombre,
                    dt.subtramitecodigo     AS tipotramiteCodigo
            FROM   FactTramite ft
            INNER JOIN DimTramite dt
                ON ft.Id = dt.Id
            {0}
            WHERE  (ft.IdFechaSolucion IS NOT NULL {3})
            AND ft.IdFechaEstimadaSolucion >= ft.IdFechaSolucion
            {4}
            GROUP  BY dt.subtramitecodigo, dt.subtramitenombre
            UNION 
            SELECT  0                       AS ClosedOnTime,
                    COUNT(ft.Id) AS ClosedOnOverdue,
                    dt.subtramitenombre     AS tipotramiteNombre,
                    dt.subtramitecodigo     AS tipotramiteCodigo
            FROM   FactTramite ft
            INNER JOIN DimTramite dt
                ON ft.Id = dt.Id
            {0}
            WHERE  (ft.IdFechaSolucion IS NOT NULL {3})
            AND ft.IdFechaEstimadaSolucion < ft.IdFechaSolucion
            {4}
            GROUP  BY dt.subtramitecodigo, dt.subtramitenombre) AS ot
            GROUP  BY ot.tipotramiteNombre, ot.tipotramiteCodigo ORDER  BY SUM(ot.ClosedOnTime)+ SUM(ot.ClosedOnOverdue) DESC";
        }

        protected override string ReportName
        {
            get { return "Closed Bar Chart"; }
        }

        public ReportType GetReportType()
        {
            return ReportType.TramiteReport;
        }
    }
}
