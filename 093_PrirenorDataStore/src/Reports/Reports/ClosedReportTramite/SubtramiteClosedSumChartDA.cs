/*
 * Report query that counts solved tramites of one subtramite code for a sum chart, split into
 * closures on time and closures overdue.
 */
using Prirenor.DataStore.Reports.Filters;

namespace Prirenor.DataStore.Reports.Reports.ClosedReportTramite
{
    class SubtramiteClosedSumChartDA : BaseReportDA, IReportDA
    {
        protected override string BasicQuery()
        {
            // One inner branch counts rows whose estimated solution id is at or above the actual
            // one (on time). The other counts rows where it is below (overdue). Each branch fills
            // the other count with 0, and the outer query sums them per name. UNION removes
            // nothing here, because a grouped branch row always has a nonzero count in its own
            // column. Example: 3 rows on time and 2 overdue give ClosedOnTime 3 and
            // ClosedOnOverdue 2. {0} takes join text, {3} sits inside the parenthesised solution
            // test, {4} follows the fixed conditions, and {5} is the quoted code.
            return @"SELECT   Sum(ot.closedontime)    AS ClosedOnTime,
          Sum(ot.closedonoverdue) AS ClosedOnOverdue,
          ot.tipotramitenombre    AS tipotramiteNombre
FROM   ( SELECT  Count(ft.Id)       AS ClosedOnTime,
                 0                             AS ClosedOnOverdue,
                 dt.subtramitenombre AS tipotramiteNombre,
                 dt.subtramitecodigo AS tipotramiteCodigo
          FROM   facttramite ft
          INNER JOIN dimtramite dt
              ON dt.Id = ft.Id
          {0}
              WHERE  ( ft.Idfechasolucion IS NOT NULL  {3} )
            AND ft.Idfechaestimadasolucion >= ft.Idfechasolucion 
          AND dt.subtramitecodigo = '{5}'
          {4}
              GROUP  BY dt.subtramitenombre, dt.subtramitecodigo
          UNION
          SELECT  0                             AS ClosedOnTime,
                  Count(ft.Id)       AS ClosedOnOverdue,
                  dt.subtramitenombre AS tipotramiteNombre,
                  dt.subtramitecodigo AS tipotramiteCodigo
          FROM   facttramite ft
          INNER JOIN dimtramite dt
              ON dt.Id = ft.Id
          {0}
              WHERE  (ft.Idfechasolucion IS NOT NULL {3} )
          AND ft.Idfechaestimadasolucion < ft.Idfechasolucion
          AND dt.subtramitecodigo = '{5}'
          {4}
              GROUP  BY dt.subtramitenombre, dt.subtramitecodigo) ot
GROUP  BY ot.tipotramitenombre, ot.tipotramitecodigo  ";
        }

        protected override string ReportName
        {
            get { return "Subtramite Closed Sum Chart"; }
        }

        public ReportType GetReportType()
        {
            return ReportType.TramiteReport;
        }
    }
}
