/*
 * Report kinds, and the report data-access contract that reports its kind and loads a DataTable
 * from a source configuration, string parameters and a report type.
 */
using Prirenor.DA;
using Prirenor.DataStore.Reports.Filters;
using System.Collections.Generic;
using System.Data;

namespace Prirenor.DataStore.Reports.Reports
{
    public enum ReportType
    {
        TramiteReport, 
        UserReport, 
        UtilityReport
    }

    internal interface IReportDA
    {
        ReportType GetReportType();
        DataTable GetDataTable(CConfiguration source, Dictionary<string, string> dataParams, ReportType type);
    }
}
