/*
 * Returns SQL giving one row with the number of open tramite facts that are on time and the number
 * that are overdue, judged by comparing each estimated solution date id with {6}.
 */
using System.Data.Common;

namespace Prirenor.DataStore.Reports.Reports.OpenReportTramite
{
	internal class TramiteOpenSumChartDA : BaseReportDA, IReportDA
	{
		protected override string BasicQuery()
		{
			// Both branches are ungrouped and always return one row. If both rows are 0, UNION
			// keeps a single row and the sums stay 0.
			return @"SELECT 
   SUM(ot.OnTime)  AS OnTime,
   SUM(ot.Overdue) AS Overdue
FROM
   (  
   		SELECT 
           COUNT(ft.Id) AS OnTime,
           0                       AS Overdue
       FROM   FactTramite ft
       {0} 
    	WHERE  (ft.IdFechaSolucion IS NULL {1})
		AND ft.IdFechaEstimadaSolucion >= {6}
       {2} 
    	UNION
   		SELECT 
           0                       AS OnTime,
           COUNT(ft.Id) AS Overdue
       FROM   FactTramite ft
       {0} 
    	WHERE  (ft.IdFechaSolucion IS NULL {1})
		AND ft.IdFechaEstimadaSolucion < {6}
       {2} 
    	) ot ";
		}

		protected override string ReportName
		{
			get
			{
				return "Open Sum Chart";
			}
		}

		public ReportType GetReportType()
		{
			return ReportType.TramiteReport;
		}
	}
}
