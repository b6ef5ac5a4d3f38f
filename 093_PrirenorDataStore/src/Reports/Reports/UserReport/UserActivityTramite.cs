/*
 * Builds the SQL for the user activity per tramite report: for the user whose id is {8} and the
 * subtramite code {7}, it returns per tramite the open cases on time and overdue, the closed cases
 * on time and overdue, and a total for each. Open counts come from factactivityopencases rows with
 * no solution date, split by comparing the estimated solution date id with {6}. Closed counts
 * combine that table's solved rows with FactActivityClosedCases; a closed case is on time when its
 * estimated solution date id is not below its solution date id. Open and closed rows carry zeros
 * in each other's columns, and the outermost GROUP BY sums them into one row per user and tramite.
 */
using System.Data.Common;

namespace Prirenor.DataStore.Reports.Reports.UserReport
{
	internal class UserActivityTramite : BaseReportDA, IReportDA
	{
		protected override string ReportName
		{

			get
			{
				return "User activity per tramite";
			}
		}

		/// <summary>
		/// Every branch starts its filter with where 1=1, so each real condition can begin with
		/// AND. {2} and {4} must be empty or whole AND clauses. {1} and {3} fall inside the
		/// parentheses after the solution-date test, so they must be empty or start with a
		/// connective.
		/// </summary>
		protected override string BasicQuery()
		{
			// Counts use COUNT(DimUser.Fullname), so activity rows whose user has a NULL full name
			// are not counted. Tramite name and code fall back to 'Ninguno' when NULL. Every
			// grouped count is at least 1, so the UNIONs never drop a row. For example, 2 open on
			// time, 1 open overdue, 1 solved on time in the open-cases table, and 2 on time plus 1
			// overdue in FactActivityClosedCases give 2, 1, 3 open and 3, 1, 4 closed.
			return @"select 
  SUM(at.openontime) as openontime, 
  SUM(at.openonoverdue) as openonoverdue, 
  SUM(at.opentotal) as opentotal, 
  SUM(at.closedontime) as closedontime, 
  SUM(at.closedonoverdue) as closedonoverdue, 
  SUM(at.closedtotal) as closedtotal,
  at.Fullname,
  at.Id,
  at.tramitenombre,
  at.tramitecodigo
from 
  (
  select  
    SUM(at.openontime) as openontime, 
    SUM(at.openonoverdue) as openonoverdue,
    SUM(at.openontime) + SUM(at.openonoverdue) as opentotal,
    0 as closedontime,
    0 as closedonoverdue,
    0 as closedtotal,
	at.Fullname as Fullname,
    at.Id as Id,
    ISNULL(at.tramitenombre, 'Ninguno') as tramitenombre, 
    ISNULL(at.tramitecodigo, 'Ninguno') as tramitecodigo 
  from 
    (
    select 
  	  COUNT(DimUser.Fullname) as openontime,
  	  0 AS openonoverdue,
      DimUser.Fullname as Fullname,
      DimUser.Id as Id,
      ISNULL(dt.TramiteNombre, 'Ninguno') as tramitenombre, 
      ISNULL(dt.TramiteCodigo, 'Ninguno') as tramitecodigo 
    FROM   factactivityopencases fa 
    INNER JOIN DimUser ON DimUser.Id = fa.IdUser
    LEFT OUTER JOIN DimOpenCase doc on doc.Id = fa.IdOpenCase
	LEFT OUTER JOIN FactOpenCase foc on foc.Id = doc.Id
	LEFT OUTER JOIN DimTramite dt on dt.Id = foc.IdTramite
    where 1=1
    AND DimUser.Id = {8}
    AND dt.SubTramiteCodigo = '{7}'
    AND ( fa.IdSolutionDate IS NULL   {1})
  	AND fa.IdEstimatedSolutionDate >= {6}
  	{2}
  	group by DimUser.Fullname, DimUser.Id, dt.TramiteNombre, dt.TramiteCodigo
  	UNION
  	select 
  	  0 as openontime,
  	  COUNT(DimUser.Fullname) AS openonoverdue,
      DimUser.Fullname as Fullname,
      DimUser.Id as Id,
      ISNULL(dt.TramiteNombre, 'Ninguno') as tramitenombre, 
      ISNULL(dt.TramiteCodigo, 'Ninguno') as tramitecodigo 
    FROM   factactivityopencases fa 
    INNER JOIN DimUser ON DimUser.Id = fa.IdUser
    LEFT OUTER JOIN DimOpenCase doc on doc.Id = fa.IdOpenCase
	LEFT OUTER JOIN FactOpenCase foc on foc.Id = doc.Id
	LEFT OUTER JOIN DimTramite dt on dt.Id = foc.IdTramite
    where 1=1
    AND DimUser.Id = {8}
    AND dt.SubTramiteCodigo = '{7}'
    AND ( fa.IdSolutionDate IS NULL   {1})
  	AND fa.IdEstimatedSolutionDate < {6}
  	{2}
  	group by DimUser.Fullname, DimUser.Id, dt.TramiteNombre, dt.TramiteCodigo
  	) as at
  	group by at.Fullname, at.Id, at.tramitenombre, at.tramitecodigo
  	UNION	
  	select 
  	0 as openontime,
  	0 as openonoverdue,
  	0 as opentotal,
  	SUM(at.closedontime) as closedontime,
  	SUM(at.closedonoverdue) as closedonoverdue,
  	SUM(at.closedontime) + SUM(at.closedonoverdue) as closedtotal,
  	at.Fullname,
  	at.Id,
  	ISNULL(at.tramitenombre, 'Ninguno') as tramitenombre, 
  	ISNULL(at.tramitecodigo, 'Ninguno') as tramitecodigo 
  from 
  	(
  	select  
  	SUM(at.closedontime) as closedontime,
  	SUM(at.closedonoverdue) as closedonoverdue,
  	SUM(at.closedontime) + SUM(at.closedonoverdue) as totalclosed,
  	at.Fullname,
  	at.Id,
  	ISNULL(at.tramitenombre, 'Ninguno') as tramitenombre, 
  	ISNULL(at.tramitecodigo, 'Ninguno') as tramitecodigo 
  from
  	(
  	select 
  	  COUNT(DimUser.Fullname) as closedontime,
  	  0 AS closedonoverdue,
      DimUser.Fullname as Fullname,
      DimUser.Id as Id,
      ISNULL(dt.TramiteNombre, 'Ninguno') as tramitenombre, 
      ISNULL(dt.TramiteCodigo, 'Ninguno') as tramitecodigo 
    FROM   factactivityopencases fa 
    INNER JOIN DimUser ON DimUser.Id = fa.IdUser
    LEFT OUTER JOIN DimOpenCase doc on doc.Id = fa.IdOpenCase
	LEFT OUTER JOIN FactOpenCase foc on foc.Id = doc.Id
	LEFT OUTER JOIN DimTramite dt on dt.Id = foc.IdTramite
    where 1=1
    AND DimUser.Id = {8}
    AND dt.SubTramiteCodigo = '{7}'
  	AND ( fa.IdSolutionDate IS NOT NULL  {3})
  	AND fa.IdEstimatedSolutionDate >= fa.IdSolutionDate
  	{4}
  	group by DimUser.Fullname, DimUser.Id, dt.TramiteNombre, dt.TramiteCodigo
  	UNION
  	select 
  	  0 as closedontime,
  	  COUNT(DimUser.Fullname) AS closedonoverdue,
      DimUser.Fullname as Fullname,
      DimUser.Id as Id,
      ISNULL(dt.TramiteNombre, 'Ninguno') as tramitenombre, 
      ISNULL(dt.TramiteCodigo, 'Ninguno') as tramitecodigo 
    FROM   factactivityopencases fa 
    INNER JOIN DimUser ON DimUser.Id = fa.IdUser
    LEFT OUTER JOIN DimOpenCase doc on doc.Id = fa.IdOpenCase
	LEFT OUTER JOIN FactOpenCase foc on foc.Id = doc.Id
	LEFT OUTER JOIN DimTramite dt on dt.Id = foc.IdTramite
    where 1=1
    AND DimUser.Id = {8}
    AND dt.SubTramiteCodigo = '{7}'
  	AND ( fa.IdSolutionDate IS NOT NULL  {3})
  	AND fa.IdEstimatedSolutionDate < fa.IdSolutionDate 
  	{4}
  	group by DimUser.Fullname, DimUser.Id, dt.TramiteNombre, dt.TramiteCodigo
  	) as at	
  	group by at.Fullname, at.Id, at.tramitenombre, at.tramitecodigo
  	UNION ALL
  	select  
  		SUM(at.closedontime) as closedontime,
  		SUM(at.closedonoverdue) as closedonoverdue,
  		SUM(at.closedontime) + SUM(at.closedonoverdue) as totalclosed,
  		at.Fullname,
  		at.Id,
  		ISNULL(at.tramitenombre, 'Ninguno') as tramitenombre, 
  		ISNULL(at.tramitecodigo, 'Ninguno') as tramitecodigo 
  	from
  		(
  		select 
  		  COUNT(DimUser.Fullname) as closedontime,
  		  0 as closedonoverdue,
  		  DimUser.Fullname as Fullname,
  		  Dimuser.Id as Id,
  		  ISNULL(dt.TramiteNombre, 'Ninguno') as tramitenombre, 
  		  ISNULL(dt.TramiteCodigo, 'Ninguno') as tramitecodigo 
  		FROM   FactActivityClosedCases fa 
  		INNER JOIN DimUser ON DimUser.Id = fa.IdUser
  		LEFT OUTER JOIN DimClosedCase dcc on dcc.Id = fa.IdClosedCase
		LEFT OUTER JOIN FactClosedCase fcc on fcc.Id = dcc.Id
		LEFT OUTER JOIN DimTramite dt on dt.Id = fcc.IdTramite
  		where 1=1

  		AND DimUser.Id = {8}
  		AND dt.SubTramiteCodigo = '{7}'
  		AND ( fa.IdSolutionDate IS NOT NULL  {3})
  		AND fa.IdEstimatedSolutionDate >= fa.IdSolutionDate
  		{4}
  		group by DimUser.Fullname, DimUser.Id, dt.TramiteNombre, dt.TramiteCodigo
  		UNION
  		select 
  		  0 as closedontime,
  		  COUNT(DimUser.Fullname) as closedonoverdue,
  		  DimUser.Fullname as Fullname,
  		  Dimuser.Id as Id,
  		  ISNULL(dt.TramiteNombre, 'Ninguno') as tramitenombre, 
  		  ISNULL(dt.TramiteCodigo, 'Ninguno') as tramitecodigo 
  		FROM   FactActivityClosedCases fa 
  		INNER JOIN DimUser ON DimUser.Id = fa.IdUser
  		LEFT OUTER JOIN DimClosedCase dcc on dcc.Id = fa.IdClosedCase
		LEFT OUTER JOIN FactClosedCase fcc on fcc.Id = dcc.Id
		LEFT OUTER JOIN DimTramite dt on dt.Id = fcc.IdTramite		
  		where 1=1
  		
  		AND DimUser.Id = {8}
  		AND dt.SubTramiteCodigo = '{7}'
  		AND ( fa.IdSolutionDate IS NOT NULL  {3})
  		AND fa.IdEstimatedSolutionDate < fa.IdSolutionDate 
  		{4}
  		group by DimUser.Fullname, DimUser.Id, dt.TramiteNombre, dt.TramiteCodigo
  	) as at
  	group by at.Fullname, at.Id, at.tramitenombre, at.tramitecodigo
	) as at
	group by at.Fullname, at.Id, at.tramitenombre, at.tramitecodigo
	) as at

	group by at.Fullname, at.Id, at.tramitenombre, at.tramitecodigo";
		}

		/// <summary>
		/// Unlike the tramite reports in this set, this report reports UserReport as its type.
		/// </summary>
		public ReportType GetReportType()
		{
			return ReportType.UserReport;
		}
	}
}
