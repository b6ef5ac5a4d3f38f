/*
 * Breaks one user's activity down by subtramite. For the user in {8}, it counts open and closed
 * activities, each on time or overdue, per DimTramite SubTramiteNombre and SubTramiteCodigo, which
 * are returned as tipotramitenombre and tipotramitecodigo. The filled template runs through
 * BaseReportDA with tokens from FilterHelper's user set. The result has one row per user and
 * subtramite, with six totals.
 */
using System.Linq;
using Prirenor.DataStore.Reports.Filters;

namespace Prirenor.DataStore.Reports.Reports.UserReport
{
    /// <summary>
    /// Holds no state. The whole report lives in the SQL template and the shared base flow.
    /// </summary>
    class UserActivityTipoTramite : BaseReportDA, IReportDA
    {
        /// <summary>
        /// Becomes the name of the returned DataTable, so a lookup of the table by name must use
        /// this exact text.
        /// </summary>
        protected override string ReportName
        {
            get { return "User Activity Subtramite"; }

        }



        /// <summary>
        /// Activity rows are linked to their tramite through outer joins: DimOpenCase and
        /// FactOpenCase for open rows, DimClosedCase and FactClosedCase for closed rows. An
        /// activity without a match is therefore still counted. Its null subtramite is grouped,
        /// then shown as 'Ninguno', so activities under code A plus unmatched ones give two rows, A
        /// and 'Ninguno'.
        /// </summary>
        protected override string BasicQuery()
        {
            // Every branch keeps only DimUser.Id = {8}, and a non-numeric userId becomes NULL,
            // which matches nothing. Open rows are on time when IdEstimatedSolutionDate >= {6}.
            // Closed counts add open-table rows that already have a solution date to closed-table
            // rows through UNION ALL, so equal counts from the two sources are both kept: 3
            // overdue in each gives 6, not 3. The outer UNION keeps open and closed rows apart,
            // because one side always has zeros where the other has counts of at least 1.
            return @"select 
  SUM(at.openontime) as openontime,
  SUM(at.openonoverdue) as openonoverdue,
  SUM(at.opentotal) as opentotal,
  SUM(at.closedontime) as closedontime,
  SUM(at.closedonoverdue) as closedonoverdue,
  SUM(at.closedtotal) as closedtotal,
  at.FullName,
  at.Id,
  at.tipotramitenombre,
  at.tipotramitecodigo
from 
(
  select 
      SUM(at.openontime) as openontime,
      SUM(at.openonoverdue) as openonoverdue,
      SUM(at.openontime) + SUM(at.openonoverdue) as opentotal,
      0 as closedontime,
      0 as closedonoverdue,
      0 as closedtotal,	
      at.FullName as FullName,
      at.Id as Id,
      ISNULL(at.tipotramitenombre, 'Ninguno') as tipotramitenombre,
      ISNULL(at.tipotramitecodigo, 'Ninguno') as tipotramitecodigo
  from 
  (
      select 
           COUNT(DimUser.Fullname) as openontime,
          0 AS openonoverdue,
          DimUser.Fullname as FullName,
          DimUser.Id as Id,
          ISNULL(dt.SubTramiteNombre, 'Ninguno') as tipotramitenombre, 
           ISNULL(dt.SubTramiteCodigo, 'Ninguno') as tipotramitecodigo
      FROM   factactivityopencases fa 
       INNER JOIN DimUser ON DimUser.Id = fa.IdUser 
       left outer JOIN DimOpenCase doc on doc.Id = fa.IdOpenCase
      left outer JOIN FactOpenCase foc on foc.Id = doc.Id
      left outer JOIN DimTramite dt on dt.Id = foc.IdTramite
      where 1=1
      AND DimUser.Id = {8}
      AND ( fa.IdSolutionDate IS NULL  {1}) 
       AND fa.IdEstimatedSolutionDate >= {6}
      {2} 
      group by DimUser.Fullname, DimUser.Id, dt.SubTramiteNombre, dt.SubTramiteCodigo
      UNION
      select 
           0 as openontime,
          COUNT(DimUser.Fullname) AS openonoverdue,
          DimUser.Fullname as FullName,
          DimUser.Id as Id,
          ISNULL(dt.SubTramiteNombre, 'Ninguno') as tipotramitenombre, 
          ISNULL(dt.SubTramiteCodigo, 'Ninguno') as tipotramitecodigo
      FROM   factactivityopencases fa 
       INNER JOIN DimUser ON DimUser.Id = fa.IdUser 
       left outer JOIN DimOpenCase doc on doc.Id = fa.IdOpenCase
      left outer JOIN FactOpenCase foc on foc.Id = doc.Id
      left outer JOIN DimTramite dt on dt.Id = foc.IdTramite
      where 1=1
      AND DimUser.Id = {8}
      AND ( fa.IdSolutionDate IS NULL  {1}) 
       AND fa.IdEstimatedSolutionDate < {6}
      {2} 
      group by DimUser.Fullname, DimUser.Id, dt.SubTramiteNombre, dt.SubTramiteCodigo
  ) as at
  group by at.FullName, at.Id, at.tipotramitenombre, at.tipotramitecodigo
  UNION 
    select 
      0 as openontime,
      0 as openonoverdue,
      0 as opentotal,
      SUM(at.closedontime) as closedontime,
      SUM(at.closedonoverdue) as closedonoverdue,
      SUM(at.closedontime) + SUM(at.closedonoverdue) as closedtotal,
      at.FullName,
      at.Id,
      ISNULL(at.tipotramitenombre, 'Ninguno') as tipotramitenombre,
      ISNULL(at.tipotramitecodigo, 'Ninguno') as tipotramitecodigo
  from 
      (select 
          SUM(at.closedontime) as closedontime,
          SUM(at.closedonoverdue) as closedonoverdue,
          SUM(at.closedontime) + SUM(at.closedonoverdue) as totalclosed,
          at.FullName,
          at.Id,
          ISNULL(at.tipotramitenombre, 'Ninguno') as tipotramitenombre,
          ISNULL(at.tipotramitecodigo, 'Ninguno') as tipotramitecodigo
      from 
          (select 
               COUNT(DimUser.Fullname) as closedontime,
              0 AS closedonoverdue,
              DimUser.Fullname as FullName,
              DimUser.Id as Id,
              ISNULL(dt.SubTramiteNombre, 'Ninguno') as tipotramitenombre, 
               ISNULL(dt.SubTramiteCodigo, 'Ninguno') as tipotramitecodigo
          FROM   factactivityopencases fa 
           INNER JOIN DimUser ON DimUser.Id = fa.IdUser 
           left outer JOIN DimOpenCase doc on doc.Id = fa.IdOpenCase
          left outer JOIN FactOpenCase foc on foc.Id = doc.Id
          left outer JOIN DimTramite dt on dt.Id = foc.IdTramite
          where 1=1
            AND DimUser.Id = {8}
          AND ( fa.IdSolutionDate IS NOT NULL  {3}) 
           AND fa.IdEstimatedSolutionDate >= fa.IdSolutionDate
          {4}
           group by DimUser.Fullname, DimUser.Id, dt.SubTramiteNombre, dt.SubTramiteCodigo
          UNION
          select 
               0 as closedontime,
              COUNT(DimUser.Fullname) AS closedonoverdue,
                  DimUser.Fullname as FullName,
              DimUser.Id as Id,
                ISNULL(dt.SubTramiteNombre, 'Ninguno') as tipotramitenombre,
              ISNULL(dt.SubTramiteCodigo, 'Ninguno') as tipotramitecodigo
          FROM   factactivityopencases fa 
           INNER JOIN DimUser ON DimUser.Id = fa.IdUser 
           left outer JOIN DimOpenCase doc on doc.Id = fa.IdOpenCase
          left outer JOIN FactOpenCase foc on foc.Id = doc.Id
          left outer JOIN DimTramite dt on dt.Id = foc.IdTramite
          where 1=1
          AND DimUser.Id = {8}
          AND ( fa.IdSolutionDate IS NOT NULL  {3}) 
           AND fa.IdEstimatedSolutionDate < fa.IdSolutionDate 
           {4}
           group by DimUser.Fullname, DimUser.Id, dt.SubTramiteNombre, dt.SubTramiteCodigo
      ) as at
      group by at.FullName, at.Id, at.tipotramitenombre, at.tipotramitecodigo
      UNION ALL
      select 
           SUM(at.closedontime) as closedontime, 
            SUM(at.closedonoverdue) as closedonoverdue,
          SUM(at.closedontime) + SUM(at.closedonoverdue) as totalclosed,
          at.FullName,
          at.Id,
          ISNULL(at.tipotramitenombre, 'Ninguno') as tipotramitenombre,
          ISNULL(at.tipotramitecodigo, 'Ninguno') as tipotramitecodigo
      from 
          (select 
               COUNT(DimUser.Fullname) as closedontime,
              0 as closedonoverdue,
              DimUser.Fullname as FullName,
              DimUser.Id as Id,
              ISNULL(dt.SubTramiteNombre, 'Ninguno') as tipotramitenombre, 
               ISNULL(dt.SubTramiteCodigo, 'Ninguno') as tipotramitecodigo
          FROM   FactActivityClosedCases fa 
           INNER JOIN DimUser ON DimUser.Id = fa.IdUser 
           left outer JOIN DimClosedCase dcc on dcc.Id = fa.IdClosedCase
          left outer JOIN FactClosedCase fcc on fcc.Id = dcc.Id
          left outer JOIN DimTramite dt on dt.Id = fcc.IdTramite
          where 1=1
          AND DimUser.Id = {8}
          AND ( fa.IdSolutionDate IS NOT NULL  {3}) 
           AND fa.IdEstimatedSolutionDate >= fa.IdSolutionDate
          {4}
          group by DimUser.Fullname, DimUser.Id, dt.SubTramiteNombre, dt.SubTramiteCodigo
          UNION
          select 
               0 as closedontime,
              COUNT(DimUser.Fullname) as closedonoverdue,
              DimUser.Fullname as FullName,
              DimUser.Id as Id,
              ISNULL(dt.SubTramiteNombre, 'Ninguno') as tipotramitenombre, 
               ISNULL(dt.SubTramiteCodigo, 'Ninguno') as tipotramitecodigo
          FROM   FactActivityClosedCases fa 
           INNER JOIN DimUser ON DimUser.Id = fa.IdUser 
           left outer JOIN DimClosedCase dcc on dcc.Id = fa.IdClosedCase
          left outer JOIN FactClosedCase fcc on fcc.Id = dcc.Id
          left outer JOIN DimTramite dt on dt.Id = fcc.IdTramite
          where 1=1
          AND DimUser.Id = {8}
          AND ( fa.IdSolutionDate IS NOT NULL {3}) 
           AND fa.IdEstimatedSolutionDate < fa.IdSolutionDate 
           {4}
          group by DimUser.Fullname, DimUser.Id, dt.SubTramiteNombre, dt.SubTramiteCodigo
      ) as at
      group by at.FullName, at.Id, at.tipotramitenombre, at.tipotramitecodigo
  ) as at
  group by at.FullName, at.Id, at.tipotramitenombre, at.tipotramitecodigo
) as at group by at.FullName, at.Id, at.tipotramitenombre, at.tipotramitecodigo";
        }

        /// <summary>
        /// UserReport makes FilterHelper supply {8} from userId and the date conditions on alias fa
        /// that this query expects.
        /// </summary>
        public ReportType GetReportType()
        {
            return ReportType.UserReport;
        }
    }
}
