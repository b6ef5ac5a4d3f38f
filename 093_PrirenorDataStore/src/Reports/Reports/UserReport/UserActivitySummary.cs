/*
 * Builds a per-user count of activities, split into open and closed, each either on time or
 * overdue. The result is one table of DimUser Fullname and Id plus six totals. The SQL template is
 * filled from FilterHelper's user set: {1} and {3} sit beside the solution-date null tests, {2}
 * and {4} add the date ranges plus region and office conditions, and {6} is the cut-off hour id.
 * Rows come back sorted by open plus closed total, largest first.
 */
namespace Prirenor.DataStore.Reports.Reports.UserReport
{
    /// <summary>
    /// In this one we will return the GroupByTable and the DetailsTable in the same execution.
    /// </summary>
    class UserActivitySummary : BaseReportDA, IReportDA
    {
        /// <summary>
        /// Used as the name of the returned DataTable.
        /// </summary>
        protected override string ReportName
        {
            get { return "User activity summary"; }
        }

        /// <summary>
        /// Open counts come from FactActivityOpenCases rows with no solution date. They are on time
        /// when IdEstimatedSolutionDate &gt;= {6} and overdue otherwise. Closed counts compare
        /// IdEstimatedSolutionDate with IdSolutionDate and are taken from both
        /// FactActivityClosedCases and FactActivityOpenCases rows that have a solution date.
        /// </summary>
        protected override string BasicQuery()
        {
            // The two closed sources are combined with UNION ALL because plain UNION would drop an
            // identical row. A user with 2 on-time closed activities in each table yields two (2,
            // 0, 2) rows, summed to 4, where UNION would leave 2. The open and closed halves can
            // use UNION, because an open row has zeros in the closed columns and the reverse, and
            // each branch's count is at least 1, so such rows never coincide.
            return @"select 
  at.Fullname,
  at.Id,
  SUM(at.openontime) as openontime,
  SUM(at.openonoverdue) as openonoverdue,
  SUM(at.opentotal) as opentotal,
  SUM(at.closedontime) as closedontime,
  SUM(at.closedonoverdue) as closedonoverdue,
  SUM(at.closedtotal) as closedtotal
from 
(
  select 
      at.Fullname,
     at.Id, 
      SUM (at.openontime) as openontime,
      SUM (at.openonoverdue ) as openonoverdue,
      SUM (at.openontime) + SUM (at.openonoverdue ) as opentotal,
      0 as closedontime,
      0 as closedonoverdue,
      0 as closedtotal
  from 
  (
      select
          DimUser.Fullname,
          DimUser.Id,
          count(DimUser.Fullname) as openontime,
          0 as openonoverdue
      from 
          FactActivityOpenCases fa 
          inner join DimUser on DimUser.Id = fa.IdUser
      where 1=1
          and (fa.IdSolutionDate is null {1})
          and fa.IdEstimatedSolutionDate >= {6}
          {2}
      group by DimUser.Fullname, DimUser.Id
      union
      select
          DimUser.Fullname,
          DimUser.Id,
          0 as openontime,
          count(DimUser.Fullname) as openonoverdue
      from 
          FactActivityOpenCases fa
          inner join DimUser on DimUser.Id = fa.IdUser
      where 1=1
          and (fa.IdSolutionDate is null {1})
          and fa.IdEstimatedSolutionDate < {6}
          {2}
      group by DimUser.Fullname, DimUser.Id
  ) as at
  group by at.FullName, at.Id
  union
  select 
        at.Fullname,
      at.Id,
      0 as openontime,
      0 as openonoverdue,
      0 as opentotal,
      SUM(at.closedontime) as closedontime,
      SUM(at.closedonoverdue) as closedonoverdue,
      SUM(at.closedontime) + SUM(at.closedonoverdue) as closedtotal
  from 
  (
       select
          at.Fullname,
          at.Id,
          SUM(at.closedontime) as closedontime,
          SUM(at.closedonoverdue) as closedonoverdue,
          SUM(at.closedontime) + SUM(at.closedonoverdue) as closedtotal
      from(
          select
              DimUser.Fullname,
              DimUser.Id, 
              count(DimUser.Fullname) as closedontime,
              0 as closedonoverdue
          from 
              FactActivityClosedCases fa 
              inner join DimUser on DimUser.Id = fa.IdUser
          where 1=1
              and (fa.IdSolutionDate is not null {3})
             and fa.IdEstimatedSolutionDate >= fa.IdSolutionDate
              {4}
          group by DimUser.Fullname, DimUser.Id
          union
          select
              DimUser.Fullname,
              DimUser.Id, 
              0 as closedontime,
              count(DimUser.Fullname) as closedonoverdue
          from 
              FactActivityClosedCases fa 
              inner join DimUser on DimUser.Id = fa.IdUser
              where 1=1
              and (fa.IdSolutionDate is not null {3})
              and fa.IdEstimatedSolutionDate < fa.IdSolutionDate
              {4}
          group by DimUser.Fullname, DimUser.Id
      ) as at
      group by at.FullName, at.Id
      union all
      select
          at.Fullname,
          at.Id,
          SUM(at.closedontime) as closedontime,
          SUM(at.closedonoverdue) as closedonoverdue,
          SUM(at.closedontime) + SUM(at.closedonoverdue) as closedtotal
      from(
          select
              DimUser.Fullname,
              DimUser.Id, 
              count(DimUser.Fullname) as closedontime,
              0 as closedonoverdue
          from 
              FactActivityOpenCases fa 
              inner join DimUser on DimUser.Id = fa.IdUser
          where 1=1
              and (fa.IdSolutionDate is not null {3})
              and fa.IdEstimatedSolutionDate >= fa.IdSolutionDate
              {4}
          group by DimUser.Fullname, DimUser.Id
          union
          select
              DimUser.Fullname,
              DimUser.Id, 
              0 as closedontime,
              count(DimUser.Fullname) as closedonoverdue
          from 
              FactActivityOpenCases fa 
              inner join DimUser on DimUser.Id = fa.IdUser
              where 1=1
              and (fa.IdSolutionDate is not null {3})
              and fa.IdEstimatedSolutionDate < fa.IdSolutionDate
              {4}
          group by DimUser.Fullname, DimUser.Id
          ) as at
          group by at.Fullname, at.Id
      ) as at
      group by at.Fullname, at.Id
  ) as at
  group by at.Fullname, at.Id
order by SUM(at.opentotal) + SUM(at.closedtotal) desc
 ";
        }

        /// <summary>
        /// UserReport is the type for which FilterHelper fills the tokens this query uses.
        /// </summary>
        public ReportType GetReportType()
        {
            return ReportType.UserReport;
        }
    }
}
