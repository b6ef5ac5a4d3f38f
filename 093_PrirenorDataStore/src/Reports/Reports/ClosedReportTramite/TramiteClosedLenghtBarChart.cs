/*
 * Single-row report of average lengths in hours for solved tramites of one subtramite code, with
 * closures on time kept apart from those overdue and combined duration and estimate averages.
 */
using Prirenor.DataStore.Reports.Filters;

namespace Prirenor.DataStore.Reports.Reports.ClosedReportTramite
{
    class TramiteClosedLenghtBarChart : BaseReportDA, IReportDA
    {
        protected override string ReportName
        {
            get { return "Tramite Closed Lenght BarChart"; }
        }

        protected override string BasicQuery()
        {
            // This query equals the SubTramiteClosedLenghtBarChart query, except that it filters
            // on dt.subtramitecodigo through {5}. The estimated length runs from creation to the
            // estimated solution date, and the elapsed length from creation to the actual solution
            // date. Each branch always yields one row, with 0 when nothing matches. Both CASE
            // columns use one rule: if exactly one side is nonzero, that side is used; otherwise
            // the result is the integer mean. For example, 12 and 0 give 12, 12 and 25 give 18,
            // and 0 and 0 give 0. The mean does not weight either side by how many tramites it
            // holds.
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
            AND dt.subtramitecodigo = '{5}'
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
            AND dt.subtramitecodigo = '{5}'
            {4} 
        ) AS ACT) AS ACT ";

        }

        /// <summary>
        /// Tramite report type, like the other closed-tramite queries.
        /// </summary>
        public ReportType GetReportType()
        {
            return ReportType.TramiteReport;
        }
    }
}
