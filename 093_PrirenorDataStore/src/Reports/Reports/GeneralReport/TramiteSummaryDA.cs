/*
 * Returns SQL giving one row with the count of all open and all closed tramite facts. It reads
 * FactTramite alone, so any extra table must come in through {0}, which follows FROM directly.
 */
using System.Data.Common;

namespace Prirenor.DataStore.Reports.Reports.GeneralReport
{
	internal class TramiteSummaryDA : BaseReportDA, IReportDA
	{
		protected override string BasicQuery()
		{
			// Each branch is ungrouped and always yields one row, so the outer SUM always has two
			// rows to add.
			return @"SELECT 
   SUM(at.tramitesAbiertos) AS tramitesAbiertos,
   SUM(at.tramitesCerrados) AS tramitesCerrados
FROM
   ( SELECT 
    COUNT(ft.id) AS tramitesAbiertos,
    0                      AS tramitesCerrados
  FROM   FACTTRAMITE ft 
  {0}
  WHERE  (ft.IdFechaSolucion IS NULL {1})
  {2}
  UNION ALL
  SELECT 
    0                      AS tramitesAbiertos,
    COUNT(ft.id) AS tramitesCerrados
  FROM   FACTTRAMITE ft 
  {0}
  WHERE  (ft.IdFechaSolucion IS NOT NULL {3})
  {4}
  ) AS at ";
		}

		protected override string ReportName
		{
			get
			{
				return "General Summary";
			}
		}

		public ReportType GetReportType()
		{
			return ReportType.TramiteReport;
		}
	}
}
