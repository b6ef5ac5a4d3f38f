/*
 * Returns SQL that totals the open and closed tramite facts for the subtramite code in {5} as a
 * single row, under a fixed report name and type.
 */
using System.Data.Common;

namespace Prirenor.DataStore.Reports.Reports.GeneralReport
{
	internal class SubtramiteSummaryDA : BaseReportDA, IReportDA
	{
		protected override string ReportName
		{
			get
			{
				return "Sub Tramite Summary";
			}
		}

		protected override string BasicQuery()
		{
			// Neither branch has GROUP BY, so each returns exactly one row even when nothing
			// matches (COUNT gives 0), and the outer SUM folds the two into one row such as 7 open
			// and 3 closed.
			return @"SELECT 
   Sum(at.tramitesabiertos) AS tramitesAbiertos,
   Sum(at.tramitescerrados) AS tramitesCerrados
FROM
   (SELECT 
     Count(ft.id) AS tramitesAbiertos,
     0                       AS tramitesCerrados
   FROM   facttramite ft
   INNER JOIN dimtramite dt
     ON ft.id = dt.id
   {0}
   WHERE  ( ft.idfechasolucion IS NULL {1})
  {2}
   AND dt.subtramitecodigo = '{5}'
   UNION ALL
   SELECT 
     0                       AS tramitesAbiertos,
     Count(ft.id) AS tramitesCerrados
   FROM   facttramite ft
   INNER JOIN dimtramite dt
     ON ft.id = dt.id
   {0}
   WHERE  ( ft.idfechasolucion IS NOT NULL {3})
  {4}
   AND dt.subtramitecodigo = '{5}'
  )AS at ";
		}
		public ReportType GetReportType()
		{
			return ReportType.TramiteReport;
		}
	}
}
