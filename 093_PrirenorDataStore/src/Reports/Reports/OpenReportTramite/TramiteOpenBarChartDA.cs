/*
 * Returns SQL for the open bar chart: for every subtramite, how many open tramite facts are on
 * time (estimated solution date id at or after {6}) and how many are overdue, largest total first.
 * The columns tipotramiteNombre and tipotramiteCodigo hold the subtramite name and code.
 */
using System.Data.Common;

namespace Prirenor.DataStore.Reports.Reports.OpenReportTramite
{
	internal class TramiteOpenBarChartDA : BaseReportDA, IReportDA
	{
		protected override string BasicQuery()
		{
			// {2} follows the date comparison, so it must be empty or a whole AND clause. Grouped
			// counts are at least 1, so UNION never merges an on-time row with an overdue one.
			return @"SELECT 
   SUM(ot.OnTime)  AS OnTime,
   SUM(ot.Overdue) AS Overdue,
   ot.tipotramiteNombre,
   ot.tipotramiteCodigo
FROM
   ( 
   		SELECT 
           COUNT(ft.Id) AS OnTime,
           0                       AS Overdue,
           dt.SubTramiteNombre     AS tipotramiteNombre, 
           dt.SubTramiteCodigo     AS tipotramiteCodigo
       FROM   FactTramite ft
       INNER JOIN DimTramite dt 
           ON ft.Id = dt.Id
       {0} 
    	WHERE  (ft.IdFechaSolucion IS NULL {1})
		AND ft.IdFechaEstimadaSolucion >= {6}
       {2} 
    	GROUP  BY  dt.SubTramiteCodigo,
					dt.SubTramiteNombre
    	UNION
   		SELECT 
           0                       AS OnTime,
           COUNT(ft.Id) AS Overdue,
           dt.SubTramiteNombre     AS tipotramiteNombre, 
           dt.SubTramiteCodigo     AS tipotramiteCodigo
       FROM   FactTramite ft
       INNER JOIN DimTramite dt 
           ON ft.Id = dt.Id
       {0} 
    	WHERE  (ft.IdFechaSolucion IS NULL {1})
		AND ft.IdFechaEstimadaSolucion < {6}
       {2} 
    	GROUP  BY  dt.SubTramiteCodigo,
					dt.SubTramiteNombre) AS ot
GROUP  BY  ot.tipotramiteNombre,
			ot.tipotramiteCodigo
ORDER  BY SUM(ot.OnTime) + SUM(ot.Overdue) DESC ";
		}

		protected override string ReportName
		{
			get
			{
				return "Open Bar Chart";
			}
		}

		public ReportType GetReportType()
		{
			return ReportType.TramiteReport;
		}
	}
}
