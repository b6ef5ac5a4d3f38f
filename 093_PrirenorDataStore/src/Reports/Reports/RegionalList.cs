/*
 * Lists the distinct non-null Departamento values from DimUser. Its query has no tokens, so
 * whatever ProcessFilters returns leaves it unchanged.
 */
using Prirenor.DataStore.Reports.Reports.UserReport;
using Prirenor.DataStore.Reports.Reports;

namespace Prirenor.DataStore.Reports.Reports
{
    internal class RegionalList : BaseReportDA, IReportDA
    {
        protected override string BasicQuery()
        {
            return @"SELECT DISTINCT(Departamento)   FROM DimUser                    WHERE Departamento IS NOT NULL  ";
        }

        protected override string ReportName
        {
            get { return "RegionalList"; }
        }

        public ReportType GetReportType()
        {
            return ReportType.UtilityReport;
        }
    }
}
