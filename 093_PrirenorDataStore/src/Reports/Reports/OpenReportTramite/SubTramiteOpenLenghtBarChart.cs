/*
 * Builds SQL that measures open tramite facts whose tramite code equals {7}: the average hours
 * elapsed from creation up to the date id {6}, and the average estimated hours from creation to
 * the estimated solution. Facts are split into on time (estimated solution date id at or after
 * {6}) and overdue (before it). Each side is averaged and counted separately, the two rows are
 * summed into one, and the outer CASE blends them into overall averages weighted by count.
 */
using System.Data.Common;

namespace Prirenor.DataStore.Reports.Reports.OpenReportTramite
{
	internal class SubTramiteOpenLenghtBarChart : BaseReportDA, IReportDA
	{
		protected override string ReportName
		{
			get
			{
				return "Sub Tramite Open Lenght BarChart";
			}
		}

		protected override string BasicQuery()
		{
			// When one side's average is 0 and the other's is positive, the positive one is
			// returned as is. Otherwise the result is (onTimeAvg × onTimeCount + overdueAvg ×
			// overdueCount) / total count in integer arithmetic, so averages of 10 over 3 facts
			// and 40 over 1 give 70 / 4 = 17. A total count of 0 gives NULL through NULLIF, which
			// ISNULL turns into 0. Facts with a NULL estimated date id fall on neither side.
			// COUNT(*) still counts facts whose dates did not join, while AVG skips their NULL
			// differences.
			return @"SELECT 
   CASE WHEN act.elapsedLenghtHoursOpenOnTime = 0 AND act.elapsedLenghtHoursOpenOverdue > 0 THEN act.elapsedLenghtHoursOpenOverdue
       WHEN act.elapsedLenghtHoursOpenOnTime > 0 AND act.elapsedLenghtHoursOpenOverdue = 0 THEN act.elapsedLenghtHoursOpenOnTime
       ELSE ISNULL((act.elapsedLenghtHoursOpenOnTime * act.countOpenOnTime + act.elapsedLenghtHoursOpenOverdue * act.countOpenOverdue ) / NULLIF(act.countOpenOnTime + act.countOpenOverdue, 0), 0)
    END AS averageDuration,
   act.elapsedLenghtHoursOpenOnTime AS averageOnTime,
   act.elapsedLenghtHoursOpenOverdue AS averageOverdue,
   CASE WHEN  act.estimatedLenghtHoursOpenOnTime = 0 AND  act.estimatedLenghtHoursOpenOverdue > 0 THEN act.estimatedLenghtHoursOpenOverdue
       WHEN  act.estimatedLenghtHoursOpenOnTime > 0 AND  act.estimatedLenghtHoursOpenOverdue = 0 THEN act.estimatedLenghtHoursOpenOnTime
       ELSE ISNULL(( act.estimatedLenghtHoursOpenOnTime * act.countOpenOnTime + act.estimatedLenghtHoursOpenOverdue * act.countOpenOverdue ) / NULLIF(act.countOpenOnTime + act.countOpenOverdue, 0), 0)
   END AS averageEstimated
FROM
   (
      SELECT 
           SUM(act.estimatedLenghtHoursOpenOnTime)  AS estimatedLenghtHoursOpenOnTime,
           SUM(act.estimatedLenghtHoursOpenOverdue) AS estimatedLenghtHoursOpenOverdue,
           SUM(act.elapsedLenghtHoursOpenOnTime)    AS elapsedLenghtHoursOpenOnTime,
           SUM(act.elapsedLenghtHoursOpenOverdue)   AS elapsedLenghtHoursOpenOverdue,
           SUM(act.countOpenOnTime)                 AS countOpenOnTime,
           SUM(act.countOpenOverdue)                AS countOpenOverdue
       FROM 
          (
          SELECT	     
              ISNULL(AVG(DATEDIFF(hour, dc.FullDate, de.FullDate)),0) AS estimatedLenghtHoursOpenOnTime,
              ISNULL(AVG(DATEDIFF(hour, dc.FullDate, dbo.GetDateFromDateId({6}))),0 ) AS elapsedLenghtHoursOpenOnTime,
              0	AS estimatedLenghtHoursOpenOverdue,
              0	AS elapsedLenghtHoursOpenOverdue,
              COUNT(*) AS countOpenOnTime,
              0 AS countOpenOverdue
          FROM   facttramite ft
          INNER JOIN dimtramite dt ON ft.id = dt.id
          LEFT OUTER JOIN DimDate dc ON dc.Id = ft.idFechaCreacion
          LEFT OUTER JOIN DimDate de ON de.Id = ft.idFechaEstimadaSolucion
          {0}
             	WHERE  ( ft.idfechasolucion IS NULL {1})
				AND ft.idFechaEstimadaSolucion >= {6} 
				AND dt.TramiteCodigo = '{7}'
          	 {2} 
           UNION
          SELECT
              0 AS estimatedLenghtHoursOpenOnTime,
              0 AS elapsedLenghtHoursOpenOnTime,
              ISNULL(AVG(DATEDIFF(hour, dc.FullDate, de.FullDate)),0) AS estimatedLenghtHoursOpenOverdue,
              ISNULL(AVG(DATEDIFF(hour, dc.FullDate, dbo.GetDateFromDateId({6}))),0) AS elapsedLenghtHoursOpenOverdue,
              0 AS countOpenOnTime,
              COUNT(*) AS countOpenOverdue
          FROM   facttramite ft
          INNER JOIN dimtramite dt ON ft.id = dt.id
          LEFT OUTER JOIN DimDate dc ON dc.Id = ft.idFechaCreacion
          LEFT OUTER JOIN DimDate de ON de.Id = ft.idFechaEstimadaSolucion
          {0}
             	WHERE  ( ft.idfechasolucion IS NULL {1})
 				AND ft.idFechaEstimadaSolucion < {6}
				AND dt.TramiteCodigo = '{7}'
          	 {2}
       ) AS ACT) AS ACT ";
		}

		public ReportType GetReportType()
		{
			return ReportType.TramiteReport;
		}
	}
}
