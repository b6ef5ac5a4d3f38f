/*
 * Connects the REST reports endpoints to the analysis layer by turning raw request strings into
 * manager calls. Most report getters wrap the filters string in a FilterParameter and ask the
 * reports service for data under a fixed dotted report key. The key alone selects the report.
 * Other methods forward to the dimension, process-definition, process-list, sensor, counter,
 * stopwatch, saved-query, Excel and case-metadata managers. The class's own logic is small: it
 * picks the dimension lookup by type, fills in a missing credential for Excel exports, and sets
 * the thread UI culture before a report workbook is built.
 */
using System.Collections.Generic;
using System.Data;
using System;
using System.Diagnostics;
using System.Globalization;
using Prirenor.Crypto;
using System.Threading;
using Newtonsoft.Json;
using System.Linq;
using System.Web;
using Prirenor.Injection.Attributes;

namespace PrireNor.Web.Services.Rest.ReportsHandler
{
    /// <summary>
    /// Registered as the default singleton, so one instance and its collaborators serve all
    /// requests at once. Methods must keep all per-request data in locals, never in fields.
    /// </summary>
    [DefaultInterfaceImplementationAttribute(LifetimeScope = Prirenor.Injection.Attributes.LifetimeScopeType.Singleton)]
    internal class ReportsHandlerFacade : IReportsHandlerFacade
    {
        /// <summary>
        /// Every collaborator is set once in the constructor and never replaced. readonly keeps the
        /// shared singleton free of changing state.
        /// </summary>
        readonly PrireNor.Analysis.ClientFacade.Reports.IDimensionManager _dimensionManager;
        readonly PrireNor.Analysis.ClientFacade.Reports.IProcessDefinitionManager _definitionManager;
        readonly PrireNor.Analysis.ClientFacade.Reports.IAnalysisQueriesManager _analysisQueriesManager;
        readonly PrireNor.Analysis.ClientFacade.Reports.IReportToExcelManager _reportToExcelManager;
        readonly PrireNor.Analysis.ClientFacade.Reports.Transactional.ISensorManager _sensorManager;
        readonly PrireNor.Analysis.ClientFacade.Reports.Transactional.ICounterManager _counterManager;
        readonly PrireNor.Analysis.ClientFacade.Reports.Transactional.IStopwatchManager _stopwatchManager;
        readonly PrireNor.Analysis.ClientFacade.ReportsKeyFacade.IProcessListService _processListManager;
        readonly PrireNor.Analysis.ClientFacade.ReportsKeyFacade.IReportsService _reportsService;
        readonly PrireNor.Authentication.Service.IAuthenticationService _authentication;
        readonly PrireNor.Analysis.ClientFacade.PublicServices.IAnalysisMetadataManager _analysisMetadataManager;

        /// <summary>
        /// The container supplies every collaborator. No argument is checked here, so each one is
        /// stored exactly as received.
        /// </summary>
        public ReportsHandlerFacade(
            PrireNor.Analysis.ClientFacade.Reports.IDimensionManager dimensionManager,
            PrireNor.Analysis.ClientFacade.Reports.IProcessDefinitionManager definitionManager,
            PrireNor.Analysis.ClientFacade.Reports.IAnalysisQueriesManager analysisQueriesManager,
            PrireNor.Analysis.ClientFacade.Reports.IReportToExcelManager reportToExcelManager,
            PrireNor.Analysis.ClientFacade.Reports.Transactional.ISensorManager sensorManager,
            PrireNor.Analysis.ClientFacade.Reports.Transactional.ICounterManager counterManager,
            PrireNor.Analysis.ClientFacade.Reports.Transactional.IStopwatchManager stopwatchManager,
            PrireNor.Analysis.ClientFacade.ReportsKeyFacade.IProcessListService processListManager,
            PrireNor.Analysis.ClientFacade.ReportsKeyFacade.IReportsService reportsService,
            PrireNor.Authentication.Service.IAuthenticationService authentication,
            PrireNor.Analysis.ClientFacade.PublicServices.IAnalysisMetadataManager analysisMetadataManager)
        {
            _dimensionManager = dimensionManager;
            _definitionManager = definitionManager;
            _analysisQueriesManager = analysisQueriesManager;
            _reportToExcelManager = reportToExcelManager;
            _sensorManager = sensorManager;
            _counterManager = counterManager;
            _stopwatchManager = stopwatchManager;
            _processListManager = processListManager;
            _reportsService = reportsService;
            _authentication = authentication;
            _analysisMetadataManager = analysisMetadataManager;
        }

        #region Analysis

        #region Pre-Set Queries

        /// <summary>
        /// Gets the BAM process LoadAnalysis
        /// </summary>
        /// <param name="credential">Credentials</param>
        /// <returns>BAM Process LoadAnalysis</returns>
        public string GetBAMProcessLoadAnalysis(PrireNor.Defs.ICredential credential)
        {
            // Load analysis takes no filters, so null is passed where other getters pass a
            // FilterParameter. Only the report key and the credential describe the request.
            return _reportsService.GetData("BAM.Process.LoadAnalysis", null, credential);
        }

        /// <summary>
        /// Gets the BAM Process Status
        /// </summary>
        /// <param name="credential">Credentials</param>
        /// <param name="filters">Report Filters</param>
        /// <returns> BAM Process Status </returns>
        public string GetBAMProcessCaseStatus(PrireNor.Defs.ICredential credential, string filters)
        {
            // The raw filters string goes to FilterParameter unchanged. The same wrap-then-GetData
            // pattern repeats in every filtered getter below; only the report key changes.
            PrireNor.Analysis.ClientFacade.Reports.FilterParameter filterparam = new PrireNor.Analysis.ClientFacade.Reports.FilterParameter(filters);
            // The key string selects the report on the reports service, so changing it here
            // changes which report this endpoint returns.
            return _reportsService.GetData("BAM.Process.CaseStatus", filterparam, credential);
        }

        /// <summary>
        /// Gets the BAM Process Cases going overdue
        /// </summary>
        /// <param name="credential">Credentials</param>
        /// <param name="filters">Report Filters</param>
        /// <returns> BAM Process Cases going overdue </returns>
        public string GetBAMProcessCasesGoingOverdue(PrireNor.Defs.ICredential credential, string filters)
        {
            PrireNor.Analysis.ClientFacade.Reports.FilterParameter filterparam = new PrireNor.Analysis.ClientFacade.Reports.FilterParameter(filters);
            // Same filter wrapping as case status, but under the BAM.Process.CasesGoingOverdue
            // key.
            return _reportsService.GetData("BAM.Process.CasesGoingOverdue", filterparam, credential);
        }

        /// <summary>
        /// Gets the BAM Task Status
        /// </summary>
        /// <param name="credential">Credentials</param>
        /// <param name="filters">Report Filters</param>
        /// <returns> BAM Task Status </returns>
        public string GetBAMTaskStatus(PrireNor.Defs.ICredential credential, string filters)
        {
            PrireNor.Analysis.ClientFacade.Reports.FilterParameter filterparam = new PrireNor.Analysis.ClientFacade.Reports.FilterParameter(filters);
            // Task-level BAM reports use keys of the form BAM.Task.Name, here BAM.Task.TaskStatus.
            return _reportsService.GetData("BAM.Task.TaskStatus", filterparam, credential);
        }

        /// <summary>
        /// Gets the BAM Task load analysis
        /// </summary>
        /// <param name="credential">Credentials</param>
        /// <param name="filters">Report Filters</param>
        /// <returns> BAM Task load analysis </returns>
        public string GetBAMTaskLoadAnalysis(PrireNor.Defs.ICredential credential, string filters)
        {
            PrireNor.Analysis.ClientFacade.Reports.FilterParameter filterparam = new PrireNor.Analysis.ClientFacade.Reports.FilterParameter(filters);
            // Shares the filter pattern with the process load analysis but uses the task key
            // BAM.Task.LoadAnalysis, and unlike the process version it takes filters.
            return _reportsService.GetData("BAM.Task.LoadAnalysis", filterparam, credential);
        }

        /// <summary>
        /// Gets the BAM Tasks going overdue
        /// </summary>
        /// <param name="credential">Credentials</param>
        /// <param name="filters">Report Filters</param>
        /// <returns> BAM Tasks going overdue </returns>
        public string GetBAMTaskTaskGoingOverdue(PrireNor.Defs.ICredential credential, string filters)
        {
            PrireNor.Analysis.ClientFacade.Reports.FilterParameter filterparam = new PrireNor.Analysis.ClientFacade.Reports.FilterParameter(filters);
            // The key here is BAM.Task.GoingOverdue; the method name's doubled "Task" does not
            // appear in the key.
            return _reportsService.GetData("BAM.Task.GoingOverdue", filterparam, credential);
        }

        /// <summary>
        /// Gets the BAM resource tasks
        /// </summary>
        /// <param name="credential">Credentials</param>
        /// <param name="filters">Report Filters</param>
        /// <returns> BAM resource tasks </returns>
        public string GetResourceTask(PrireNor.Defs.ICredential credential, string filters)
        {
            PrireNor.Analysis.ClientFacade.Reports.FilterParameter filterparam = new PrireNor.Analysis.ClientFacade.Reports.FilterParameter(filters);
            // Resource reports use BAM.Resource.* keys. This one returns task data filtered by the
            // caller's filters.
            return _reportsService.GetData("BAM.Resource.Task", filterparam, credential);
        }


        /// <summary>
        /// Gets the BAM resource users
        /// </summary>
        /// <param name="credential">Credentials</param>
        /// <param name="filters">Report Filters</param>
        /// <returns> BAM resource users </returns>
        public string GetResourceUser(PrireNor.Defs.ICredential credential, string filters)
        {
            PrireNor.Analysis.ClientFacade.Reports.FilterParameter filterparam = new PrireNor.Analysis.ClientFacade.Reports.FilterParameter(filters);
            // Same resource area as GetResourceTask, keyed BAM.Resource.User.
            return _reportsService.GetData("BAM.Resource.User", filterparam, credential);
        }

        /// <summary>
        /// Gets My team list
        /// </summary>
        /// <param name="credential">credential</param>
        /// <returns>My team list</returns>
        public string GetResourceMyTeam(PrireNor.Defs.ICredential credential)
        {
            // Like process load analysis, this runs with null filters. The team is identified only
            // through the credential passed along.
            return _reportsService.GetData("BAM.Resource.MyTeam", null, credential);
        }        


        /// <summary>
        /// Gets the  Analytics Business Process Cycle Time Summary
        /// </summary>
        /// <param name="credential">Credentials</param>
        /// <param name="filters">Report Filters</param>
        /// <returns> Analytics Business Process Cycle Time Summary </returns>
        public string GetAnalyticsCycleTimeSummary(PrireNor.Defs.ICredential credential, string filters)
        {
            PrireNor.Analysis.ClientFacade.Reports.FilterParameter filterparam = new PrireNor.Analysis.ClientFacade.Reports.FilterParameter(filters);
            // Analytics keys follow Area.Level.Name, for example
            // Analytics.Process.CycleTimeSummary. The filters string passes through
            // FilterParameter unchanged.
            return _reportsService.GetData("Analytics.Process.CycleTimeSummary", filterparam, credential);
        }

        /// <summary>
        /// Gets the Analytics Business Process Activity Summary
        /// </summary>
        /// <param name="credential">Credentials</param>
        /// <param name="filters">Report Filters</param>
        /// <returns>Analytics Business Process Activity Summary</returns>
        public string GetAnalyticsActivitySummary(PrireNor.Defs.ICredential credential, string filters)
        {
            PrireNor.Analysis.ClientFacade.Reports.FilterParameter filterparam = new PrireNor.Analysis.ClientFacade.Reports.FilterParameter(filters);
            // Keyed Analytics.Process.ActivitySummary; the filters are wrapped the same way as for
            // the cycle time summary.
            return _reportsService.GetData("Analytics.Process.ActivitySummary", filterparam, credential);
        }


        /// <summary>
        /// Gets the Analytics Business Process Activity Trend
        /// </summary>
        /// <param name="credential">Credentials</param>
        /// <param name="filters">Report Filters</param>
        /// <returns> Analytics Business Process Activity Trend</returns>
        public string GetAnalyticsActivityTrend(PrireNor.Defs.ICredential credential, string filters)
        {
            PrireNor.Analysis.ClientFacade.Reports.FilterParameter filterparam = new PrireNor.Analysis.ClientFacade.Reports.FilterParameter(filters);
            // Keyed Analytics.Process.ActivityTrend. Any date range or grouping comes only from
            // what the filters string carries.
            return _reportsService.GetData("Analytics.Process.ActivityTrend", filterparam, credential);
        }

        /// <summary>
        /// Gets the Analytics Business Process Duration Histogram
        /// </summary>
        /// <param name="credential">Credentials</param>
        /// <param name="filters">Report Filters</param>
        /// <returns> Analytics Business Process Duration Histogram</returns>
        public string GetAnalyticsDurationHistogram(PrireNor.Defs.ICredential credential, string filters)
        {
            PrireNor.Analysis.ClientFacade.Reports.FilterParameter filterparam = new PrireNor.Analysis.ClientFacade.Reports.FilterParameter(filters);
            // Keyed Analytics.Process.DurationHistogram, the process-level counterpart of the
            // stopwatch histogram further down.
            return _reportsService.GetData("Analytics.Process.DurationHistogram", filterparam, credential);
        }

        /// <summary>
        /// Gets the Analytics Business Process Activation Ranking
        /// </summary>
        /// <param name="credential">Credentials</param>
        /// <param name="filters">Report Filters</param>
        /// <returns> Analytics Business Process Activation Ranking</returns>
        public string GetAnalyticsActivationRanking(PrireNor.Defs.ICredential credential, string filters)
        {
            PrireNor.Analysis.ClientFacade.Reports.FilterParameter filterparam = new PrireNor.Analysis.ClientFacade.Reports.FilterParameter(filters);
            // Keyed Analytics.Process.ActivationRanking, with filters forwarded unchanged.
            return _reportsService.GetData("Analytics.Process.ActivationRanking", filterparam, credential);
        }


        /// <summary>
        /// Gets the Analytics Business Process Frequent Paths
        /// </summary>
        /// <param name="credential">Credentials</param>
        /// <param name="filters">Report Filters</param>
        /// <returns> Analytics Business Process Frequent Paths</returns>
        public string GetAnalyticsFrequentPaths(PrireNor.Defs.ICredential credential, string filters)
        {
            PrireNor.Analysis.ClientFacade.Reports.FilterParameter filterparam = new PrireNor.Analysis.ClientFacade.Reports.FilterParameter(filters);
            // Keyed Analytics.Process.FrequentPaths. Path enumeration for specific tasks goes
            // instead through GetAllPathsFromTask on the definition manager.
            return _reportsService.GetData("Analytics.Process.FrequentPaths", filterparam, credential);
        }

        /// <summary>
        /// Gets the Analytics  Business Process Tasks
        /// </summary>
        /// <param name="credential">Credentials</param>
        /// <param name="filters">Report Filters</param>
        /// <returns> Analytics  Business Process Tasks</returns>
        public string GetAnalitycsTasks(PrireNor.Defs.ICredential credential, string filters)
        {
            PrireNor.Analysis.ClientFacade.Reports.FilterParameter filterparam = new PrireNor.Analysis.ClientFacade.Reports.FilterParameter(filters);
            // Keyed Analytics.Task.Tasks, the only analytics report here at task level rather than
            // process level.
            return _reportsService.GetData("Analytics.Task.Tasks", filterparam, credential);
        }


        /// <summary>
        /// Gets all dimensions, including the sensor dimensions
        /// </summary>
        /// <param name="credential">Credentials</param>
        /// <param name="filters">Report Filters</param>
        /// <returns>List of dimensions</returns>        
        public PrireNor.Analysis.ClientFacade.Reports.DimensionModel GetDimensionList(PrireNor.Defs.ICredential credential, string filters)
        {
            PrireNor.Analysis.ClientFacade.Reports.FilterParameter filterparam = new PrireNor.Analysis.ClientFacade.Reports.FilterParameter(filters);
            // Only the process id from the parsed filters reaches the dimension manager; every
            // other filter value is dropped. The filters must therefore include a process, because
            // the id is read through ReportFilters.Process.
            return _dimensionManager.GetAllDimensions(filterparam.ReportFilters.Process.Id, credential);
        }

        /// <summary>
        /// Gets the sensor dimensions
        /// </summary>
        /// <param name="credential">Credentials</param>
        /// <param name="filters">Reports filters</param>
        /// <returns>List of dimensions</returns>        
        public PrireNor.Analysis.ClientFacade.Reports.DimensionModel GetSensorDimensionsList(PrireNor.Defs.ICredential credential, string filters)
        {
            PrireNor.Analysis.ClientFacade.Reports.FilterParameter filterparam = new PrireNor.Analysis.ClientFacade.Reports.FilterParameter(filters);
            // Same precondition as GetDimensionList: the filters must name a process. Only that id
            // is forwarded, and this call returns the sensor dimensions alone.
            return _dimensionManager.GetSensorsDimensions(filterparam.ReportFilters.Process.Id, credential);
        }

        /// <summary>
        /// Gets the system dimensions
        /// </summary>
        /// <param name="credential">Credentials</param>
        /// <returns>List of dimensions</returns>        
        public PrireNor.Analysis.ClientFacade.Reports.DimensionModel GetSystemDimensionList(PrireNor.Defs.ICredential credential)
        {
            // Takes no filters. System dimensions are requested with the credential only, so they
            // do not depend on a process.
            return _dimensionManager.GetSystemDimensions(credential);
        }

        /// <summary>
        /// Gets dimension items list
        /// </summary>
        /// <param name="credential">Credentials</param>
        /// <param name="dimension">Dimension</param>
        /// <returns>List of dimension items</returns>
        public PrireNor.Analysis.ClientFacade.Reports.DimensionItemModel GetDimensionItems(PrireNor.Defs.ICredential credential, string dimension)
        {
            // Parses the dimension string into DimensionFilterParameters. Its DimensionFilter.Type
            // decides which lookup runs, and the whole DimensionFilter is passed on.
            PrireNor.Analysis.ClientFacade.Reports.DimensionFilterParameters dimensionParameters = new PrireNor.Analysis.ClientFacade.Reports.DimensionFilterParameters(dimension);
            // The comparison ignores case and uses the invariant culture, so "user-defined" and
            // "User-Defined" both look up by id, while any other type looks up by GUID. A null
            // Type throws here, because Equals is called on it.
            if (dimensionParameters.DimensionFilter.Type.Equals("user-defined", StringComparison.InvariantCultureIgnoreCase))
            {
                return _dimensionManager.GetItemsByDimensionId(dimensionParameters.DimensionFilter, credential);
            }
            else
            {
                return _dimensionManager.GetItemsByDimensionGuid(dimensionParameters.DimensionFilter, credential);
            }
        }

        /// <summary>
        /// Get process definition
        /// </summary>
        /// <param name="processId">Process identifier</param>
        /// <returns>Process definition</returns>
        public string GetProcessDefinition(int processId)
        {
            // Forwarded unchanged. This method takes no credential and checks no access, so the
            // process id alone decides what is returned.
            return _definitionManager.GetProcessDefinition(processId);
        }

        /// <summary>
        /// Get process graphic information
        /// </summary>
        /// <param name="processId">Process identifier</param>
        /// <returns>Process graphic information</returns>
        public string GetProcessGraphicInfo(int processId)
        {
            // Same pass-through as GetProcessDefinition, returning the graphic layout data for the
            // process id.
            return _definitionManager.GetProcessGraphicInfoDefinition(processId);
        }

        /// <summary>
        /// Gets the all posible paths from one task to an end task
        /// </summary>
        /// <param name="processId">proceso</param>
        /// <param name="taskFrom">initial task</param>
        /// <param name="taskTo">final task</param>
        /// <returns>list(list(task))</returns>
        public string GetAllPathsFromTask(int processId, string taskFrom, string taskTo)
        {
            // taskFrom and taskTo go to the definition manager as given. This facade does no
            // validation or path search of its own.
            return _definitionManager.GetAllPathsFromTask(processId, taskFrom, taskTo);
        }

        #endregion

        #region Analysis Saved Queries

        /// <summary>
        /// Gets the process list
        /// </summary>
        /// <param name="credential">Security credentials</param>
        public string GetProcesses(PrireNor.Defs.ICredential credential)
        {
            // Returns the process list as the manager's string, without parsing or filtering it
            // here.
            return _processListManager.GetProcessList(credential);
        }


        /// <summary>
        /// Gets the processes version
        /// </summary>
        /// <param name="credential">Credential</param>
        /// <returns>Process version</returns> 
        public string GetProcessesVersion(PrireNor.Defs.ICredential credential)
        {
            // A separate call that returns only the version of the process list, alongside the
            // full list from GetProcesses.
            return _processListManager.GetProcessListVersion(credential);
        }
        #endregion

        #endregion

        #region Sensors

        #region Sensors

        /// <summary>
        /// Gets the sensors list
        /// </summary>
        /// <param name="credential">Credentials</param>
        /// <returns>Sensors list</returns>
        public string GetSensorList(Defs.ICredential credential)
        {
            // Returns the sensor list for the credential as the sensor manager's string.
            return _sensorManager.Load(credential);
        }

        #endregion

        #region Counter Sensors

        /// <summary>
        /// Adds a counter
        /// </summary>
        /// <param name="credential">Credential</param>
        /// <param name="sensor">New counter as JSON</param>
        /// <returns>Success operation</returns>
        public string AddCounter(PrireNor.Defs.ICredential credential, string sensor)
        {
            // SensorParameters is built from the sensor JSON string, and the counter manager saves
            // it under the caller's credential.
            PrireNor.Analysis.ClientFacade.Reports.SensorParameters sensorParam = new PrireNor.Analysis.ClientFacade.Reports.SensorParameters(sensor);

            return _counterManager.Save(sensorParam, credential);
        }

        /// <summary>
        /// Updates a counter
        /// </summary>
        /// <param name="credential">Credential</param>
        /// <param name="sensor">Edit counter as JSON</param>
        /// <returns>Success operation</returns>
        public string UpdateCounter(PrireNor.Defs.ICredential credential, string sensor)
        {
            PrireNor.Analysis.ClientFacade.Reports.SensorParameters sensorParam = new PrireNor.Analysis.ClientFacade.Reports.SensorParameters(sensor);

            // Update builds the same SensorParameters shape as add, so one JSON layout serves both
            // calls.
            return _counterManager.Update(sensorParam, credential);
        }

        /// <summary>
        /// Deletes a counter sensor
        /// </summary>
        /// <param name="id">Counter Id</param>
        /// <returns>Success operation</returns>
        public string DeleteCounter(int id)
        {
            // Delete takes only the id; no credential reaches the counter manager from this
            // method.
            return _counterManager.Delete(id);
        }

        #endregion

        #region Stopwatch Sensors

        /// <summary>
        /// Adds a new stopwatch
        /// </summary>
        /// <param name="credential">Credential</param>
        /// <param name="sensor">New stopwatch as JSON</param>
        /// <returns>Success operation</returns>
        public string AddStopwatch(PrireNor.Defs.ICredential credential, string sensor)
        {
            // Stopwatches are built from the same SensorParameters type as counters; only the
            // target manager differs.
            PrireNor.Analysis.ClientFacade.Reports.SensorParameters sensorParam = new PrireNor.Analysis.ClientFacade.Reports.SensorParameters(sensor);

            return _stopwatchManager.Save(sensorParam, credential);
        }

        /// <summary>
        /// Updates a stopwatch
        /// </summary>
        /// <param name="credential">Credential</param>
        /// <param name="sensor">Edit stopwatch as JSON</param>
        /// <returns>Success operation</returns>
        public string UpdateStopwatch(PrireNor.Defs.ICredential credential, string sensor)
        {
            PrireNor.Analysis.ClientFacade.Reports.SensorParameters sensorParam = new PrireNor.Analysis.ClientFacade.Reports.SensorParameters(sensor);

            // Same shape as UpdateCounter, sent to the stopwatch manager.
            return _stopwatchManager.Update(sensorParam, credential);
        }

        /// <summary>
        /// Deletes a stopwatch 
        /// </summary>
        /// <param name="id">Stopwatch Id</param>
        /// <returns>Success operation</returns>
        public string DeleteStopWatch(int id)
        {
            // Like DeleteCounter, this deletes by id alone with no credential passed.
            return _stopwatchManager.Delete(id);
        }

        #endregion

        #region Counter Gets
        /// <summary>
        /// Gets the process counter summary
        /// </summary>
        /// <param name="credential">Credentials</param>
        /// <param name="filters">Report Filters</param>
        /// <returns>Process counter summary</returns>
        public string ProcessCounterSummary(PrireNor.Defs.ICredential credential, string filters)
        {
            PrireNor.Analysis.ClientFacade.Reports.FilterParameter filterparam = new PrireNor.Analysis.ClientFacade.Reports.FilterParameter(filters);
            // Counter reports use Sensors.* keys on the same reports service as the BAM and
            // analytics reports.
            return _reportsService.GetData("Sensors.Process.CounterSummary", filterparam, credential);
        }

        /// <summary>
        /// Gets the counter trend
        /// </summary>
        /// <param name="credential">Credentials</param>
        /// <param name="filters">Report Filters</param>
        /// <returns>Counter trend</returns>
        public string CounterTrend(PrireNor.Defs.ICredential credential, string filters)
        {
            PrireNor.Analysis.ClientFacade.Reports.FilterParameter filterparam = new PrireNor.Analysis.ClientFacade.Reports.FilterParameter(filters);
            // The key is Sensors.CounterTrend, with no Process or Counter level in the middle,
            // unlike the summary key above.
            return _reportsService.GetData("Sensors.CounterTrend", filterparam, credential);
        }
        #endregion


        #region Stopwatch Gets

        /// <summary>
        /// Gets the stopwatch cycle time summary
        /// </summary>
        /// <param name="credential">Credentials</param>
        /// <param name="filters">Report Filters</param>
        /// <returns>Stopwatch cycle time summary</returns>
        public string StopwatchSummary(PrireNor.Defs.ICredential credential, string filters)
        {
            PrireNor.Analysis.ClientFacade.Reports.FilterParameter filterparam = new PrireNor.Analysis.ClientFacade.Reports.FilterParameter(filters);
            // Stopwatch reports use Sensors.Stopwatch.* keys, here CycleTimeSummary.
            return _reportsService.GetData("Sensors.Stopwatch.CycleTimeSummary", filterparam, credential);
        }

        /// <summary>
        /// Gets the stopwatch level of service
        /// </summary>
        /// <param name="credential">Credentials</param>
        /// <param name="filters">Report Filters</param>
        /// <returns>Stopwatch level of service</returns>
        public string StopwatchLevelOfService(PrireNor.Defs.ICredential credential, string filters)
        {
            PrireNor.Analysis.ClientFacade.Reports.FilterParameter filterparam = new PrireNor.Analysis.ClientFacade.Reports.FilterParameter(filters);
            // Keyed Sensors.Stopwatch.LevelOfService, with the same filter wrapping.
            return _reportsService.GetData("Sensors.Stopwatch.LevelOfService", filterparam, credential);
        }

        /// <summary>
        /// Gets the stopwatch duration histogram
        /// </summary>
        /// <param name="credential">Credentials</param>
        /// <param name="filters">Report Filters</param>
        /// <returns>Stopwatch duration histogram</returns>
        public string StopwatchDurationHistogram(PrireNor.Defs.ICredential credential, string filters)
        {
            PrireNor.Analysis.ClientFacade.Reports.FilterParameter filterparam = new PrireNor.Analysis.ClientFacade.Reports.FilterParameter(filters);
            // Keyed Sensors.Stopwatch.DurationHistogram, the stopwatch counterpart of
            // Analytics.Process.DurationHistogram.
            return _reportsService.GetData("Sensors.Stopwatch.DurationHistogram", filterparam, credential);
        }

        /// <summary>
        /// Gets the stopwatch trend
        /// </summary>
        /// <param name="credential">Credentials</param>
        /// <param name="filters">Report Filters</param>
        /// <returns>Stopwatch trend</returns>
        public string StopwatchTrend(PrireNor.Defs.ICredential credential, string filters)
        {
            PrireNor.Analysis.ClientFacade.Reports.FilterParameter filterparam = new PrireNor.Analysis.ClientFacade.Reports.FilterParameter(filters);
            // Keyed Sensors.Stopwatch.Trend; the filters go through FilterParameter like every
            // other filtered report.
            return _reportsService.GetData("Sensors.Stopwatch.Trend", filterparam, credential);

        }
        #endregion

        #endregion

        #region DetailList

        /// <summary>
        /// Gets the Report detail list
        /// </summary>
        /// <param name="credential">Security credentials</param>
        /// <param name="filters">Filters parameters</param>
        public string GetDetailList(PrireNor.Defs.ICredential credential, string filters)
        {
            // Parses the filters once; the same object supplies both the report name and the
            // filters for GetDetails.
            PrireNor.Analysis.ClientFacade.Reports.FilterParameter filterParam = new PrireNor.Analysis.ClientFacade.Reports.FilterParameter(filters);
            // The report name comes from inside the filters (ReportFilters.DetailList.ReportName),
            // so one endpoint serves every detail list. Filters without a DetailList section
            // cannot name a report.
            return _reportsService.GetDetails(filterParam.ReportFilters.DetailList.ReportName, filterParam, credential);
        }

        /// <summary>
        /// Detail list to excel
        /// </summary>
        /// <param name="credential">Security credentials</param>
        /// <param name="parameters">Detail list parameters</param>
        /// <param name="idUser">User identifier</param>
        /// <returns>Excel file content</returns>
        public ExcelStream DetailListToExcel(PrireNor.Defs.ICredential credential, string parameters, int idUser)
        {
            // Explicit cast: a null credential stays null, but a credential of any other
            // ICredential type throws InvalidCastException.
            PrireNor.Authentication.CCredential credentialExcel = (PrireNor.Authentication.CCredential)credential;
            // With no credential, a new CCredential is made that holds only iUserId. Unlike
            // ReportToExcel, nothing is loaded from the authentication service.
            if (credentialExcel == null)
            {
                credentialExcel = new PrireNor.Authentication.CCredential();
                credentialExcel.iUserId = idUser;
            }

            // The parameters go to the service as the raw string; here they are not parsed into a
            // FilterParameter.
            byte[] content = _reportsService.GetDetailListExcel(parameters, credentialExcel);

            // The workbook bytes are wrapped as they are; callers read them through Content.
            ExcelStream excelStream = new ExcelStream() { Content = content };
            return excelStream;
        }

        /// <summary>
        /// Gets the detail list datatable
        /// </summary>
        /// <param name="credential">Security credentials</param>
        /// <param name="parameters">Detail list parameters</param>
        /// <returns>Detail list table</returns>
        public string DetailListTable(PrireNor.Defs.ICredential credential, string parameters)
        {
            // Passes the raw parameters string and the credential straight to the reports service
            // and returns its table string.
            return _reportsService.GetDetailListTable(parameters, credential);
        }

        #endregion

        #region Analysis Query

        #region Consultas on the fly

        /// <summary>
        /// Saves an analysis query
        /// </summary>
        /// <param name="credential">Security credentials</param>
        /// <param name="parameter">Information parameters to save an analysis page</param>
        public string SaveAnalysisQuery(PrireNor.Defs.ICredential credential, string parameter)
        {
            // Newtonsoft turns the JSON text into a ReportParameter. Malformed JSON throws before
            // anything is saved. A JSON null literal gives a null object, which is passed on as it
            // is.
            PrireNor.Analysis.ClientFacade.Reports.ReportParameter parameterObject = JsonConvert.DeserializeObject<PrireNor.Analysis.ClientFacade.Reports.ReportParameter>(parameter);
            return _analysisQueriesManager.Save(parameterObject, credential);
        }

        /// <summary>
        /// Updates an analysis query
        /// </summary>
        /// <param name="credential">Security credentials</param>
        /// <param name="parameters">Information parameters to update an analysis page</param>
        public string UpdateAnalysisQuery(PrireNor.Defs.ICredential credential, string parameters)
        {
            // Same deserialization as SaveAnalysisQuery; the manager's Update receives the
            // resulting ReportParameter.
            PrireNor.Analysis.ClientFacade.Reports.ReportParameter parametersObject = JsonConvert.DeserializeObject<PrireNor.Analysis.ClientFacade.Reports.ReportParameter>(parameters);
            return _analysisQueriesManager.Update(parametersObject, credential);
        }

        /// <summary>
        /// Deletes an analysis query
        /// </summary>
        /// <param name="id">analysis query identification to delete</param>
        /// <param name="credential">Security credentials</param>
        public string DeleteAnalysisQuery(int id, PrireNor.Defs.ICredential credential)
        {
            // Unlike the counter and stopwatch deletes, this delete passes the credential along
            // with the id.
            return _analysisQueriesManager.Delete(id, credential);
        }

        /// <summary>
        /// Loads the analysis queries
        /// </summary>
        /// <param name="credential">Security credentials</param>        
        public string LoadAnalysisQueries(PrireNor.Defs.ICredential credential)
        {
            // Returns the saved queries for the credential as the manager's string.
            return _analysisQueriesManager.Load(credential);
        }

        #endregion

        #endregion

        #region Serahc case


        /// <summary>
        /// Report to excel
        /// </summary>
        /// <param name="credential">Security credentials</param>
        /// <param name="reportName">Report name</param>
        /// <param name="parameter">Report filters</param>
        /// <param name="idUser">User identifier</param>
        /// <returns>Excel file content</returns>
        public ExcelStream ReportToExcel(PrireNor.Defs.ICredential credential, string reportName, string parameter, int idUser)
        {
            // The report filters are parsed before the credential is resolved, and the same
            // FilterParameter goes to the Excel manager.
            PrireNor.Analysis.ClientFacade.Reports.FilterParameter filterParam = new PrireNor.Analysis.ClientFacade.Reports.FilterParameter(parameter);
            // Same explicit cast as in DetailListToExcel: null passes through and any other
            // credential type throws.
            PrireNor.Authentication.CCredential userCredential = (PrireNor.Authentication.CCredential)credential;
            if (userCredential == null)
            {
                // A missing credential is loaded for idUser. The 'as' cast gives null instead of
                // throwing when the loaded credential is not a CCredential.
                userCredential = _authentication.LoadCredential(idUser) as PrireNor.Authentication.CCredential;
            }
            //charge the culture for excel manager            
            string culture = new PrireNor.BL.CBLApplicationSettings().GetAppSetting("GlobalCulture");
            // An empty GlobalCulture setting falls back to "en". CreateSpecificCulture turns a
            // neutral name into a specific culture, so "en" becomes en-US.
            if (culture.Length == 0)
                culture = "en";
            // Sets the current thread's UI culture before GetExcelFile, so the workbook is built
            // in that culture. It is not restored afterwards, so it stays on the thread after the
            // call returns.
            System.Threading.Thread.CurrentThread.CurrentUICulture = CultureInfo.CreateSpecificCulture(culture);

            // The report name picks the workbook layout; the filters and the resolved credential
            // go along with it.
            byte[] content = _reportToExcelManager.GetExcelFile(reportName, filterParam, userCredential);

            ExcelStream excelStream = new ExcelStream() { Content = content };
            return excelStream;
        }

        /// <summary>
        /// Verifies if the user has access to the case
        /// </summary>
        /// <param name="idCase">Case identifier</param>
        /// <param name="credential">Security credentials</param>
        /// <returns>True if the user has access to the case</returns>
        public bool CaseAccess(int idCase, PrireNor.Defs.ICredential credential)
        {
            // Returns the metadata manager's answer unchanged: true means the credential may
            // access case idCase.
            return _analysisMetadataManager.CheckCaseAccess(idCase, credential);
        }
        #endregion
    }
}
