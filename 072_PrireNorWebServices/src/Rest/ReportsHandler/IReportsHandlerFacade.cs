/*
 * Exposes the analytics and report calls: process, task, resource and analytics views, dimensions,
 * process definitions, sensor counters and stopwatches, saved analysis queries and Excel exports.
 * Nearly every member takes a credential and a filters or parameters string and returns a string.
 * The exceptions return DimensionModel, DimensionItemModel, ExcelStream or bool, and a few lookups
 * keyed by a process id or record id take no credential at all.
 */
using PrireNor.Analysis.ClientFacade.Reports;
using PrireNor.Authentication;
using PrireNor.Defs;

namespace PrireNor.Web.Services.Rest.ReportsHandler
{
    public interface IReportsHandlerFacade
    {
        /// <summary>
        /// One of the few report calls with no filters argument, like GetResourceMyTeam and
        /// GetSystemDimensionList.
        /// </summary>
        string GetBAMProcessLoadAnalysis(ICredential credential);
        string GetBAMProcessCaseStatus(ICredential credential, string filters);
        string GetBAMProcessCasesGoingOverdue(ICredential credential, string filters);
        string GetBAMTaskStatus(ICredential credential, string filters);
        string GetBAMTaskLoadAnalysis(ICredential credential,string filters);
        string GetBAMTaskTaskGoingOverdue(ICredential credential, string filters);
        string GetResourceTask(ICredential credential, string filters);
        string GetResourceUser(ICredential credential, string filters);
        string GetResourceMyTeam(ICredential credential);
        string GetAnalyticsCycleTimeSummary(ICredential credential, string filters);
        string GetAnalyticsActivitySummary(ICredential credential, string filters);
        string GetAnalyticsActivityTrend(ICredential credential, string filters);
        string GetAnalyticsDurationHistogram(ICredential credential, string filters);
        string GetAnalyticsActivationRanking(ICredential credential, string filters);
        string GetAnalyticsFrequentPaths(ICredential credential, string filters);
        string GetAnalitycsTasks(ICredential credential, string filters);
        /// <summary>
        /// The dimension members return typed models rather than strings; GetDimensionItems takes a
        /// dimension name where the others take filters.
        /// </summary>
        DimensionModel GetDimensionList(ICredential credential, string filters);
        DimensionModel GetSensorDimensionsList(ICredential credential, string filters);
        DimensionModel GetSystemDimensionList(ICredential credential);
        DimensionItemModel GetDimensionItems(ICredential credential, string dimension);
        /// <summary>
        /// These three process lookups take only a process id, plus the from and to task names for
        /// paths, and need no credential.
        /// </summary>
        string GetProcessDefinition(int processId);
        string GetProcessGraphicInfo(int processId);
        string GetAllPathsFromTask(int processId, string taskFrom, string taskTo);
        string GetProcesses(ICredential credential);
        string GetProcessesVersion(ICredential credential);
        string GetSensorList(ICredential credential);
        string AddCounter(ICredential credential, string sensor);
        string UpdateCounter(ICredential credential, string sensor);
        /// <summary>
        /// Deletes take only the record id, with no credential, unlike the matching add and update
        /// calls.
        /// </summary>
        string DeleteCounter(int id);
        string AddStopwatch(ICredential credential, string sensor);
        string UpdateStopwatch(ICredential credential, string sensor);
        string DeleteStopWatch(int id);
        string ProcessCounterSummary(ICredential credential, string filters);
        string CounterTrend(ICredential credential, string filters);
        string StopwatchSummary(ICredential credential, string filters);
        string StopwatchLevelOfService(ICredential credential, string filters);
        string StopwatchDurationHistogram(ICredential credential, string filters);
        string StopwatchTrend(ICredential credential, string filters);
        string GetDetailList(ICredential credential, string filters);
        string DetailListTable(ICredential credential, string parameters);
        string SaveAnalysisQuery(ICredential credential, string parameter);
        string UpdateAnalysisQuery(ICredential credential, string parameters);
        /// <summary>
        /// The id comes before the credential here, the reverse of most members.
        /// </summary>
        string DeleteAnalysisQuery(int id, ICredential credential);
        string LoadAnalysisQueries(ICredential credential);
        
        /// <summary>
        /// The two Excel exports take an explicit idUser in addition to the credential.
        /// </summary>
        ExcelStream ReportToExcel(ICredential credential, string reportName, string parameter, int idUser);
        ExcelStream DetailListToExcel(ICredential credential, string parameters, int idUser);
        /// <summary>
        /// Returns a bool for whether the credential has access to the case, and takes the case id
        /// first.
        /// </summary>
        bool CaseAccess(int idCase,ICredential credential);



    }
}
