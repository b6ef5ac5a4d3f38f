/*
 * Report query that returns one row with the total numbers of solved tramites closed on time and
 * closed overdue, restricted only by the join and filter text.
 */
using Prirenor.DataStore.Reports.Filters;

namespace Prirenor.DataStore.Reports.Reports.ClosedReportTramite
{
    class TramiteClosedSumChartDA : BaseReportDA, IReportDA
    {
        protected override string BasicQuery()
        {
            // It does not join DimTramite, so any text placed at {0}, {3} or {4} may refer only to
            // ft or to tables it joins itself. Each branch has no GROUP BY, so it returns one row
            // even when the count is 0. When both counts are 0, UNION merges the identical rows
            // and the sums are still 0.
            return
@"SELECT   SUM(ot.ClosedOnTime)    AS ClosedOnTime,
          SUM(ot.ClosedOnOverdue) AS ClosedOnOverdue
FROM   (
SELECT  COUNT(ft.Id) AS ClosedOnTime,
                  0                       AS ClosedOnOverdue     
        FROM   FactTramite ft
        {0} 
            WHERE  (ft.IdFechaSolucion IS NOT NULL {3})
        AND ft.IdFechaEstimadaSolucion >= ft.IdFechaSolucion 
        {4} 
            UNION 
        SELECT  0                       AS ClosedOnTime,
                  COUNT(ft.Id) AS ClosedOnOverdue
        FROM   FactTramite ft
        {0} 
            WHERE  (ft.IdFechaSolucion IS NOT NULL {3})
        AND ft.IdFechaEstimadaSolucion < ft.IdFechaSolucion
        {4} 
          ) ot ";
        }


        protected override string ReportName
        {
            get { return "Closed Sum Chart"; }
        }

        public ReportType GetReportType()
        {
            return ReportType.TramiteReport;
        }
    }
}
