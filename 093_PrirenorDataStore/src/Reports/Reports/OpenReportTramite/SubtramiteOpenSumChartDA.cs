/*
 * Produces SQL with the on-time and overdue counts of open tramite facts for the subtramite code
 * in {5}. It compares each estimated solution date id with {6} to decide the side.
 */
using System.Data.Common;

namespace Prirenor.DataStore.Reports.Reports.OpenReportTramite
{
	internal class SubtramiteOpenSumChartDA : BaseReportDA, IReportDA
	{

		protected override string BasicQuery()
		{
			// The outer query groups by both name and code but returns only the name, so two codes
			// sharing one name still give two rows. A side with no facts has no row and so adds 0
			// to the sum.
			return @"SELECT
   Sum(ot.openontime)    AS openontime,
   Sum(ot.openonoverdue) AS openonoverdue,
   ot.tipotramitenombre    AS tipotramiteNombre
FROM
   (
		SELECT 
			Count(ft.id)       AS openontime,
			0                             AS openonoverdue,
			dt.subtramitenombre AS tipotramiteNombre,
			dt.subtramitecodigo AS tipotramiteCodigo
		FROM   facttramite ft 
		INNER JOIN dimtramite dt 
			ON dt.id = ft.id
		{0}
    	WHERE  (ft.idfechasolucion IS NULL  {1})
 		AND ft.idfechaestimadasolucion >= {6}
 		AND dt.subtramitecodigo = '{5}'
 		 {2} 
    	GROUP  BY dt.subtramitenombre,
		dt.subtramitecodigo
    	UNION
		SELECT 
			0                             AS openontime,
			Count(ft.id)       AS openonoverdue,
			dt.subtramitenombre AS tipotramiteNombre,
			dt.subtramitecodigo AS tipotramiteCodigo
		FROM   facttramite ft 
		INNER JOIN dimtramite dt 
			ON dt.id = ft.id
		{0}
    	WHERE  (ft.idfechasolucion IS NULL  {1})
 		AND ft.idfechaestimadasolucion < {6}
 		AND dt.subtramitecodigo = '{5}'
 		 {2} 
    	GROUP  BY dt.subtramitenombre,
		dt.subtramitecodigo) ot 
GROUP  BY ot.tipotramitenombre,
   ot.tipotramitecodigo ";
		}

		protected override string ReportName
		{
			get
			{
				return "Subtramite Open Sum Chart";
			}
		}

		public ReportType GetReportType()
		{
			return ReportType.TramiteReport;
		}
	}
}
