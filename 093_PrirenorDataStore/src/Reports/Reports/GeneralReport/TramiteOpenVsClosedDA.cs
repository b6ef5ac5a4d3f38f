/*
 * Produces SQL that counts open and closed tramite facts for every subtramite, with no code
 * filter, for the general open versus closed report. Its output columns are named
 * tipotramiteNombre and tipotramiteCodigo but carry the subtramite name and code.
 */
using System.Data.Common;

namespace Prirenor.DataStore.Reports.Reports.GeneralReport
{
	internal class TramiteOpenVsClosedDA : BaseReportDA, IReportDA
	{
		protected override string BasicQuery()
		{
			// A subtramite found in only one branch gets 0 in the other column after the outer
			// SUM. Rows are ordered by the summed total, so 9 open plus 1 closed ranks ahead of 5
			// plus 4.
			return @"SELECT 
   SUM(at.tramitesAbiertos) AS tramitesAbiertos,
   SUM(at.tramitesCerrados) AS tramitesCerrados,
   at.tipotramiteNombre,
   at.tipotramiteCodigo
FROM
   (
   SELECT 
    COUNT(ft.id) AS tramitesAbiertos,
    0                      AS tramitesCerrados,
    dt.subtramitenombre	   AS tipotramiteNombre,
    dt.subtramitecodigo	   AS tipotramiteCodigo	
   FROM   FACTTRAMITE ft 
  INNER JOIN DimTramite dt 
    ON dt.id = ft.id
  {0}
  WHERE  (ft.idFechaSolucion IS NULL  {1})
  
  {2}
  GROUP BY dt.subtramitenombre, dt.subtramitecodigo
  UNION ALL
  
  SELECT 
    0                      AS tramitesAbiertos,
    COUNT(ft.id) AS tramitesCerrados,
    dt.subtramitenombre	   AS tipotramiteNombre,
    dt.subtramitecodigo	   AS tipotramiteCodigo	
   FROM   FACTTRAMITE ft 
  INNER JOIN DimTramite dt 
    ON dt.id = ft.id
  {0}
  WHERE  (ft.idFechaSolucion IS NOT NULL  {3})
  
  {4}
  GROUP BY dt.subtramitenombre, dt.subtramitecodigo
  ) AS at
 GROUP BY at.tipotramiteNombre, at.tipotramiteCodigo 
 ORDER BY SUM(at.tramitesAbiertos) + SUM(at.tramitesCerrados) DESC ";
		}

		protected override string ReportName
		{
			get
			{
				return "General Open vs Closed";
			}
		}

		public ReportType GetReportType()
		{
			return ReportType.TramiteReport;
		}
	}
}
