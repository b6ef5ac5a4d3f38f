/*
 * Two report queries over solved tramites, each split by whether the estimated solution id is at
 * or above the actual one (on time) or below it (overdue). The first counts closures per tramite
 * and subtramite for one subtramite code and ranks them by total. The second averages hour lengths
 * for one tramite code and merges the on-time and overdue averages into overall figures.
 */
using Prirenor.DataStore.Reports.Filters;

namespace Prirenor.DataStore.Reports.Reports.ClosedReportTramite
{
    class SubtramiteClosedBarChartDA : BaseReportDA, IReportDA
    {
        protected override string BasicQuery()
        {
            // Groups by tramite and subtramite code and name, then orders by the sum of both
            // counts, largest first. Example: a group with 4 on time and 1 overdue ranks by 5. {5}
            // is the subtramite code, written inside quotes.
            return @"SELECT   Sum(ot.closedontime)    AS ClosedOnTime,
          Sum(ot.closedonoverdue) AS ClosedOnOverdue,
          ot.tramitenombre,
          ot.tramitecodigo,
          ot.subtramitenombre,
          ot.subtramitecodigo
FROM   ( SELECT  Count(ft.id)       AS ClosedOnTime,
                 0                             AS ClosedOnOverdue,
                 dt.tramitenombre           AS tramiteNombre,
                 dt.tramitecodigo           AS tramiteCodigo,
                 dt.subtramitenombre AS subtramiteNombre,
                 dt.subtramitecodigo AS subtramiteCodigo
          FROM   facttramite ft
          INNER JOIN dimtramite dt
              ON ft.id = dt.Id
          {0}
              WHERE  (ft.idfechasolucion IS NOT NULL {3} )
         AND ft.idfechaestimadasolucion >= ft.idfechasolucion
          AND dt.subtramitecodigo = '{5}'
          {4}
              GROUP  BY dt.tramitecodigo, dt.tramitenombre, dt.subtramitecodigo, dt.subtramitenombre
          UNION
          SELECT  0                             AS ClosedOnTime,
                  Count(ft.id)       AS ClosedOnOverdue,
                  dt.tramitenombre           AS tramiteNombre,
                  dt.tramitecodigo           AS tramiteCodigo,
                  dt.subtramitenombre AS subtramiteNombre,
                  dt.subtramitecodigo AS subtramiteCodigo
          FROM   facttramite ft
          INNER JOIN dimtramite dt
              ON ft.id = dt.Id
          {0}
              WHERE  (ft.idfechasolucion IS NOT NULL {3} )
         AND ft.idfechaestimadasolucion < ft.idfechasolucion
          AND dt.subtramitecodigo = '{5}'
          {4}
              GROUP  BY dt.tramitecodigo, dt.tramitenombre, dt.subtramitecodigo, dt.subtramitenombre) AS ot
GROUP  BY ot.tramitenombre, ot.tramitecodigo, ot.subtramitenombre, ot.subtramitecodigo
ORDER  BY Sum(ot.closedontime) +  Sum(ot.closedonoverdue) DESC ";
        }

        protected override string ReportName
        {
            get { return "Subtramite Closed Bar Chart"; }
        }

        public ReportType GetReportType()
        {
            return ReportType.TramiteReport;
        }
    }

    /// <summary>
    /// Reports, for one tramite code, the average estimated and elapsed hours of closures on time
    /// and overdue, plus combined figures.
    /// </summary>
    class SubTramiteClosedLenghtBarChart : BaseReportDA, IReportDA
    {
        protected override string ReportName
        {
            get { return "Sub Tramite Closed Lenght BarChart"; }
        }

        protected override string BasicQuery()
        {
            // Each innermost branch is an aggregate with no GROUP BY, so it returns one row even
            // when nothing matches; ISNULL turns the empty AVG into 0. DATEDIFF(hour, …) counts
            // hour boundaries between DimDate.FullDate values. A date id with no DimDate row
            // becomes NULL through the LEFT join and is skipped by AVG. SUM merges the two rows.
            // The CASE takes the only nonzero side, or otherwise the plain integer mean: 0 and 30
            // give 30, and 10 and 31 give 20. The tramite code goes in {7}.
            return @"SELECT
    CASE
        WHEN act.elapsedLenghtHoursClosedOnTime = 0 AND act.elapsedLenghtHoursClosedOverdue > 0 THEN act.elapsedLenghtHoursClosedOverdue
        WHEN act.elapsedLenghtHoursClosedOnTime > 0 AND act.elapsedLenghtHoursClosedOverdue = 0 THEN act.elapsedLenghtHoursClosedOnTime
        ELSE (act.elapsedLenghtHoursClosedOnTime + act.elapsedLenghtHoursClosedOverdue ) / 2
    END AS averageDuration,
	act.elapsedLenghtHoursClosedOnTime AS averageOnTime,
	act.elapsedLenghtHoursClosedOverdue AS averageOverdue,
    CASE
        WHEN  act.estimatedLenghtHoursClosedOnTime = 0 AND  act.estimatedLenghtHoursClosedOverdue > 0 THEN act.estimatedLenghtHoursClosedOverdue
        WHEN  act.estimatedLenghtHoursClosedOnTime > 0 AND  act.estimatedLenghtHoursClosedOverdue = 0 THEN act.estimatedLenghtHoursClosedOnTime
        ELSE ( act.estimatedLenghtHoursClosedOnTime + act.estimatedLenghtHoursClosedOverdue ) / 2
    END AS averageEstimated
    FROM
    (   
        SELECT 
            SUM(act.estimatedLenghtHoursClosedOnTime)  AS estimatedLenghtHoursClosedOnTime,
            SUM(act.estimatedLenghtHoursClosedOverdue) AS estimatedLenghtHoursClosedOverdue,
            SUM(act.elapsedLenghtHoursClosedOnTime)    AS elapsedLenghtHoursClosedOnTime,
            SUM(act.elapsedLenghtHoursClosedOverdue)   AS elapsedLenghtHoursClosedOverdue
        FROM
        (   
            SELECT	
                ISNULL(AVG(DATEDIFF(hour, dc.FullDate, de.FullDate)),0) AS estimatedLenghtHoursClosedOnTime,
                ISNULL(AVG(DATEDIFF(hour, dc.FullDate, ds.FullDate)),0 ) AS elapsedLenghtHoursClosedOnTime,
                0	AS estimatedLenghtHoursClosedOverdue,
                0	AS elapsedLenghtHoursClosedOverdue
            FROM
            facttramite ft
            INNER JOIN dimtramite dt ON ft.Id = dt.Id
            LEFT OUTER JOIN DimDate dc ON dc.Id = ft.IdFechaCreacion
            LEFT OUTER JOIN DimDate de ON de.Id = ft.IdFechaEstimadaSolucion
            LEFT OUTER JOIN DimDate ds ON ds.Id = ft.IdFechaSolucion
            {0}
            WHERE 
            ( ft.Idfechasolucion IS NOT NULL {3})
            AND ft.Idfechaestimadasolucion >= ft.Idfechasolucion 
            AND dt.tramitecodigo = '{7}'
            {4} 
            UNION
            SELECT
                0 AS estimatedLenghtHoursClosedOnTime,
                0 AS elapsedLenghtHoursClosedOnTime,
                ISNULL(AVG(DATEDIFF(hour, dc.FullDate, de.FullDate)),0) AS estimatedLenghtHoursClosedOverdue,
                ISNULL(AVG(DATEDIFF(hour, dc.FullDate, ds.FullDate)),0) AS elapsedLenghtHoursClosedOverdue
            FROM
            facttramite ft
            INNER JOIN dimtramite dt ON ft.Id = dt.Id
            LEFT OUTER JOIN DimDate dc ON dc.Id = ft.IdFechaCreacion
            LEFT OUTER JOIN DimDate de ON de.Id = ft.IdFechaEstimadaSolucion
            LEFT OUTER JOIN DimDate ds ON ds.Id = ft.IdFechaSolucion
            {0}
            WHERE 
            ( ft.Idfechasolucion IS NOT NULL {3})
            AND ft.Idfechaestimadasolucion < ft.Idfechasolucion
            AND dt.tramitecodigo = '{7}'
            {4} 
        ) AS ACT) AS ACT ";

        }

        /// <summary>
        /// Returns the tramite report type, the same as the other closed-tramite queries.
        /// </summary>
        public ReportType GetReportType()
        {
            return ReportType.TramiteReport;
        }
    }
}
