/*
 * Supplies the report name, report type and SQL text for a per-subtramite open versus closed
 * count, limited to the subtramite code given in placeholder {5}. Open facts (no solution date)
 * and closed facts are counted in separate branches, stacked with UNION ALL and summed per tramite
 * and subtramite, largest total first.
 */
using System.Data.Common;

namespace Prirenor.DataStore.Reports.Reports.GeneralReport
{
	internal class SubtramiteOpenVsClosedDA : BaseReportDA, IReportDA
	{
		protected override string ReportName
		{
			get
			{
				return "Subtramite General Open vs Closed";
			}
		}

		protected override string BasicQuery()
		{
			// Each branch puts its count in its own column and 0 in the other, so the outer SUM
			// per group yields one row such as 4 open and 2 closed, and a group found in only one
			// branch shows 0 for the other. {1} and {3} sit inside the parentheses after the
			// solution-date test, so they must be empty or begin with a connective; {2} and {4}
			// must be empty or a whole AND clause.
			return @"SELECT 
   Sum(at.tramitesabiertos) AS tramitesAbiertos,
   Sum(at.tramitescerrados) AS tramitesCerrados,
   at.tramiteCodigo,
   at.tramiteNombre,
   at.subtramitenombre,
   at.subtramitecodigo
FROM
   (
		SELECT 
			Count(ft.id)       AS tramitesAbiertos,
			0                             AS tramitesCerrados,
			dt.tramitenombre           AS tramiteNombre,  
			dt.tramitecodigo           AS tramiteCodigo,
			dt.subtramitenombre AS subtramiteNombre,
			dt.subtramitecodigo AS subtramiteCodigo
		FROM   facttramite ft 
		INNER JOIN dimtramite dt 
			ON dt.id = ft.id
		{0}
		WHERE  ( ft.idfechasolucion IS NULL {1})
		{2}
		AND dt.subtramitecodigo = '{5}'
		GROUP  BY dt.tramitenombre, dt.tramitecodigo, dt.subtramitecodigo, dt.subtramitenombre
		UNION ALL
		SELECT 
			0                             AS tramitesAbiertos,
			Count(ft.id)       AS tramitesCerrados,
			dt.tramitenombre           AS tramiteNombre,  
			dt.tramitecodigo           AS tramiteCodigo,
			dt.subtramitenombre AS subtramiteNombre,
			dt.subtramitecodigo AS subtramiteCodigo
		FROM   facttramite ft 
		INNER JOIN dimtramite dt 
			ON dt.id = ft.id
		{0}
		WHERE  ( ft.idfechasolucion IS NOT NULL {3})
		{4}
		AND dt.subtramitecodigo = '{5}'
		GROUP  BY dt.tramitenombre, dt.tramitecodigo, dt.subtramitecodigo, dt.subtramitenombre
		) AS at GROUP  BY at.tramiteNombre, at.tramiteCodigo, at.subtramitenombre, at.subtramitecodigo 
ORDER  BY SUM(at.tramitesAbiertos) + SUM(at.tramitesCerrados) DESC";
		}

		public ReportType GetReportType()
		{
			return ReportType.TramiteReport;
		}
	}
}
