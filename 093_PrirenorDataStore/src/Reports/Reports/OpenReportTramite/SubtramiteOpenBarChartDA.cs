/*
 * Returns SQL that counts still-open tramite facts of the subtramite code in {5}, one row per
 * tramite and subtramite, largest total first. Each fact is on time when its estimated solution
 * date id is at or after {6}, and overdue when it is before.
 */
using System.Data.Common;

namespace Prirenor.DataStore.Reports.Reports.OpenReportTramite
{
	internal class SubtramiteOpenBarChartDA : BaseReportDA, IReportDA
	{

		protected override string BasicQuery()
		{
			// A grouped count is always at least 1, so an on-time row never equals an overdue row
			// and UNION keeps both; the outer SUM then merges them into, e.g., 3 on time and 2
			// overdue. Facts with no estimated date id match neither comparison and are left out.
			return @"SELECT
   Sum(ot.openontime)    AS OpenOnTime,
   Sum(ot.openonoverdue) AS OpenOnOverdue,
   ot.tramitenombre,
   ot.tramitecodigo,
   ot.subtramitenombre,
   ot.subtramitecodigo
FROM
   (
		SELECT 
			Count(ft.id)       AS OpenOnTime,
			0                             AS OpenOnOverdue,
			dt.tramitenombre           AS tramiteNombre, 
			dt.tramitecodigo           AS tramiteCodigo,
			dt.subtramitenombre AS subtramiteNombre,
			dt.subtramitecodigo AS subtramiteCodigo 
		FROM   facttramite ft 
		INNER JOIN dimtramite dt 
			ON ft.id = dt.id
		{0}
		WHERE 
			(ft.idfechasolucion IS NULL  {1}) 
		AND ft.idfechaestimadasolucion >= {6}
		AND dt.subtramitecodigo = '{5}'
		 {2} 
		GROUP  BY dt.tramitecodigo,
			dt.tramitenombre,
			dt.subtramitecodigo,
			dt.subtramitenombre
		UNION
		SELECT 
			0                             AS OpenOnTime,
			Count(ft.id)       AS OpenOnOverdue,
			dt.tramitenombre           AS tramiteNombre, 
			dt.tramitecodigo           AS tramiteCodigo,
			dt.subtramitenombre AS subtramiteNombre,
			dt.subtramitecodigo AS subtramiteCodigo 
		FROM   facttramite ft 
		INNER JOIN dimtramite dt 
			ON ft.id = dt.id
		{0}
		WHERE 
			(ft.idfechasolucion IS NULL  {1}) 
		AND ft.idfechaestimadasolucion < {6}
		AND dt.subtramitecodigo = '{5}'
		 {2}
		GROUP  BY dt.tramitecodigo,
			dt.tramitenombre,
			dt.subtramitecodigo,
			dt.subtramitenombre) AS ot 
GROUP  BY ot.tramitenombre,
   ot.tramitecodigo,
   ot.subtramitenombre,
   ot.subtramitecodigo 
ORDER  BY Sum(ot.openontime) + Sum(ot.openonoverdue) DESC";
		}

		protected override string ReportName
		{
			get
			{
				return "Subtramite Open Bar Chart";
			}
		}

		public ReportType GetReportType()
		{
			return ReportType.TramiteReport;
		}
	}
}
