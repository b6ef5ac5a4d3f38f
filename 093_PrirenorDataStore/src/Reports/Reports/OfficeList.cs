/*
 * Lists the distinct offices of one Departamento from DimUser.
 */
using Prirenor.DataStore.Reports.Reports.UserReport;
using Prirenor.DataStore.Reports.Reports;
using System.Collections.Generic;

namespace Prirenor.DataStore.Reports.Reports
{
    internal class OfficeList : BaseReportDA, IReportDA
    {
        /// <summary>
        /// Replaces the shared filter logic with a single {0} token holding the quote-escaped
        /// Departamento. Without that parameter {0} becomes empty, so the query compares
        /// Departamento = ''.
        /// </summary>
        protected override Dictionary<string, string> ProcessFilters(Dictionary<string, string> dataParams, ReportType type)
        {
            var filters = new Dictionary<string, string>();
            filters["{0}"] = string.Empty;
            if (dataParams.ContainsKey("Departamento"))
            {
                filters["{0}"] = FilterHelper.EscapeSqlLiteral(dataParams["Departamento"]);
            }
            return filters;
        }

        protected override string BasicQuery()
        { 
       return @"SELECT DISTINCT(Oficina) 
              FROM DimUser
              WHERE Oficina IS NOT NULL
              AND Departamento = '{0}'";
       }

        protected override string ReportName
        {
            get { return "OfficeList"; }
        }

        /// <summary>
        /// UtilityReport is a type for which FilterHelper produces no tokens.
        /// </summary>
        public ReportType GetReportType()
        {
            return ReportType.UtilityReport;
        }
    }

}
