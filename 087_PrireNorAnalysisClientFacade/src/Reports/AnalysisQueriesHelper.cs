/*
 * Prepares, checks and converts saved analysis queries held in GRUSERQUERY, and builds nullable
 * integer SQL parameters for them. ProcessParameter turns the nested FilterParameter into flat id
 * properties and serializes it back into DimensionParameters, the string the save path stores in
 * dimensionFilters. ConvertOldAnalysisQuery works the other way for legacy rows: it rebuilds
 * FilterParameter from the flat ids, the old dimension array and the stored from-offset. Each name
 * check opens its own data provider and disposes it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.DataServices;
using Prirenor.Injection.Attributes;
using PrireNor.WFES.Query.DA.Ods;
using PrireNor.Defs;
using Newtonsoft.Json;

namespace PrireNor.Analysis.ClientFacade.Reports
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    internal class AnalysisQueriesHelper : IAnalysisQueriesHelper
    {
        /// <summary>
        /// Turns a task GUID into the integer task id that the flat TaskId property holds.
        /// </summary>
        private readonly IMetadataHelper _metadataHelper;
        /// <summary>
        /// Supplies the data providers; each name check takes a fresh one and disposes it.
        /// </summary>
        private readonly IConfigurationService _configurationService;

        public AnalysisQueriesHelper(
            IMetadataHelper metadataHelper,
            IConfigurationService configurationService)
        {
            _metadataHelper = metadataHelper;
            _configurationService = configurationService;
        }

        /// <summary>
        /// Changes the passed instance and returns that same instance. FilterParameter must be
        /// non-null, since every step reads it. WorkflowId and WorkflowClassId are always
        /// overwritten, but when Sensor or Task is absent the matching flat ids keep whatever the
        /// caller sent.
        /// </summary>
        public ReportParameter ProcessParameter(ReportParameter parameters, ICredential credential)
        {
            parameters.UserId = credential.UserId;

            if (parameters.FilterParameter.Process != null)
                parameters.WorkflowId = parameters.FilterParameter.Process.Id;
            else
                parameters.WorkflowId = null;

            // WorkflowClassId comes from a workflow lookup only for a positive process id; no
            // process, or an id of 0 or below, gives null without a lookup.
            if (parameters.FilterParameter.Process != null)
                if (parameters.FilterParameter.Process.Id > 0)
                    parameters.WorkflowClassId = DataContext.Processes.GetWorkflow(parameters.FilterParameter.Process.Id).IdWorkflowClass;
                else
                    parameters.WorkflowClassId = null;
            else
                parameters.WorkflowClassId = null;

            // The four offset properties are reset to these fixed values on every call, replacing
            // anything the caller sent.
            parameters.FromOffsetTypeId = 9;
            parameters.FromOffsetLength = 0;
            parameters.ToOffsetTypeId = 1;
            parameters.ToOffsetLength = 0;

            #region kpisFilters

            if (parameters.FilterParameter.Sensor != null)
            {
                // Type is compared ignoring case, so "Counter" and "COUNTER" both match; a null
                // Type throws here. At most one of CounterId and StopwatchId ends up set, and
                // neither is set for an unknown type.
                if (parameters.FilterParameter.Sensor.Type.Equals("counter", StringComparison.InvariantCultureIgnoreCase))
                {
                    parameters.CounterId = parameters.FilterParameter.Sensor.Id;
                    parameters.StopwatchId = null;
                }
                else if (parameters.FilterParameter.Sensor.Type.Equals("stopwatch", StringComparison.InvariantCultureIgnoreCase))
                {
                    parameters.StopwatchId = parameters.FilterParameter.Sensor.Id;
                    parameters.CounterId = null;
                }
                else
                {
                    parameters.StopwatchId = null;
                    parameters.CounterId = null;
                }
            }

            if (parameters.FilterParameter.Task != null)
            {
                // The filter names the task by a GUID string, while the stored row needs the
                // integer id.
                int taskId = _metadataHelper.GetTaskIdFromGuid(parameters.FilterParameter.Task.Guid);
                parameters.TaskId = taskId;
            }
            #endregion

            // Runs last so the JSON holds the whole filter object. The result is a JSON object,
            // not an array, which is how Load later tells these rows from legacy ones.
            parameters.DimensionParameters = JsonConvert.SerializeObject(parameters.FilterParameter);

            return parameters;
        }

        /// <summary>
        /// True when this user already has at least one query with exactly this name; the save path
        /// calls it before inserting.
        /// </summary>
        public bool QueryNameExists(int userId, string queryName)
        {
            using (IDataProvider dataProvider = _configurationService.GetDataProvider())
            {
                dataProvider.AddParameter("@name", EDataType.Text, 100, queryName);
                dataProvider.AddParameter("@userId", EDataType.Int, 4, userId);

                string commandText = @"
SELECT COUNT(*) 
FROM GRUSERQUERY 
WHERE qryName = @name 
AND idUser = @userId ";

                int strRows = Convert.ToInt32(dataProvider.RunQueryScalar(commandText), CultureInfo.InvariantCulture);
                return (strRows > 0);
            }
        }

        /// <summary>
        /// Same check, but the row with queryId is excluded, so keeping a query's current name on
        /// rename is not counted as a clash.
        /// </summary>
        public bool QueryNameExists(int queryId, int userId, string queryName)
        {
            using (IDataProvider dataProvider = _configurationService.GetDataProvider())
            {
                dataProvider.AddParameter("@name", EDataType.Text, 100, queryName);
                dataProvider.AddParameter("@userId", EDataType.Int, 4, userId);
                dataProvider.AddParameter("@queryId", EDataType.Int, 4, queryId);

                var commandText = @"
SELECT COUNT(*) 
FROM GRUSERQUERY 
WHERE qryName = @name 
AND idUser = @userId 
AND idQuery <> @queryId ";

                int strRows = Convert.ToInt32(dataProvider.RunQueryScalar(commandText), CultureInfo.InvariantCulture);
                return (strRows > 0);
            }
        }

        /// <summary>
        /// Rebuilds FilterParameter for a row whose DimensionParameters holds the legacy JSON array
        /// of old dimensions. Task GUIDs are read through a data context built from the default ODS
        /// provider configuration rather than through the shared DataContext.
        /// </summary>
        public ReportParameter ConvertOldAnalysisQuery(ReportParameter reportParameter)
        {
            var odsDataProvider = OdsDataProviderUtils.GetOdsDataProvider(EOdsType.Default, CConfiguration.DefaultConfiguration);
            var dataContext = DataContext.GetCustomDataContext(odsDataProvider.DatabaseConfiguration);

            var filters = new Filters();
            // Process is set here even when there is no WorkflowId, so the result always has a
            // non-null Process.
            filters.Process = new ProcessParameter();

            if (reportParameter.WorkflowId.HasValue)
            {
                filters.Process = new ProcessParameter();
                filters.Process.Id = reportParameter.WorkflowId.Value;
            }

            if (reportParameter.CounterId.HasValue)
            {
                filters.Sensor = new SensorParameter();
                filters.Sensor.Id = reportParameter.CounterId.Value;
                filters.Sensor.Type = "counter";
                filters.Sensor.CaseBased = true;
            }

            // Runs after the counter block, so a row that has both ids ends up with the stopwatch
            // sensor.
            if (reportParameter.StopwatchId.HasValue)
            {
                filters.Sensor = new SensorParameter();
                filters.Sensor.Id = reportParameter.StopwatchId.Value;
                filters.Sensor.Type = "stopwatch";
                filters.Sensor.CaseBased = true;
            }

            if (reportParameter.TaskId.HasValue)
            {
                filters.Task = new TaskParameter();
                filters.Task.Guid = dataContext.Processes.GetTask(reportParameter.TaskId.Value).Guid.ToString();
            }

            var oldQueryDimensionFilter = new OldQueryDimensionFilter();
            oldQueryDimensionFilter.OldFilters = JsonConvert.DeserializeObject<List<OldDimension>>(reportParameter.DimensionParameters);
            filters.Dimension = new List<DimensionParameter>();

            foreach (var oldDimension in oldQueryDimensionFilter.OldFilters)
            {
                var dimension = new DimensionParameter();
                dimension.Id = oldDimension.DimensionDefinition.Id;
                dimension.Name = oldDimension.DimensionDefinition.Text;
                dimension.Type = GetDimensionType(oldDimension.DimensionDefinition);
                dimension.IncludeEmptyValues = false;
                dimension.Values = new List<DimensionItemParameter>();

                // An old value with id 0 is not kept as a value; it only switches
                // IncludeEmptyValues on. For example, old values with ids 0, 7 and 9 give
                // IncludeEmptyValues true and two values, 7 and 9.
                foreach (var oldDimensionValue in oldDimension.Values)
                {
                    if (oldDimensionValue.Id == 0)
                        dimension.IncludeEmptyValues = true;
                    else
                    {
                        var value = new DimensionItemParameter();
                        value.Id = oldDimensionValue.Id;
                        value.Name = oldDimensionValue.Text;
                        // Subtype is the dimension's text in lower case, so values under a "Role"
                        // dimension get subtype "role".
                        value.Subtype = oldDimension.DimensionDefinition.Text.ToLowerInvariant();

                        dimension.Values.Add(value);
                    }
                }

                filters.Dimension.Add(dimension);
            }

            // Only the case, process and case-by-process report sets get a time filter; for any
            // other set Time stays unset.
            if (IsDateTimeReport(reportParameter.ReportSet))
            {
                var dateOffsetType = (EDateOffsetType)reportParameter.FromOffsetTypeId;
                var dateOffsetVale = reportParameter.FromOffsetLength;
                var dateTime = GetDateFromFromOffsetParameters(dateOffsetType, dateOffsetVale);

                filters.Time = new TimeParameter();
                // The stored from-offset gives DateFrom and today gives DateTo; ToShortDateString
                // formats both in the current culture.
                filters.Time.DateFrom = dateTime.ToShortDateString();
                filters.Time.DateTo = DateTime.Now.ToShortDateString();
            }

            reportParameter.FilterParameter = filters;

            return reportParameter;
        }

        public QueryParam GetNullableIntParameter(string name, int? value)
        {
            if (!value.HasValue)
                return new QueryParam(name, EDataType.Int, 0, DBNull.Value);

            if (value == 0)
                return new QueryParam(name, EDataType.Int, 0, DBNull.Value);

            return new QueryParam(name, EDataType.Int, 4, value);
        }

        /// <summary>
        /// An administrable dimension is "user-defined" whatever its text. Otherwise the text is
        /// matched exactly, with case, against the listed names for "system"; anything else,
        /// including a name with different casing, is "fixed".
        /// </summary>
        private static string GetDimensionType(OldDimensionDefinition dimensionDefinition)
        {
            if (dimensionDefinition.IsAdministrable)
                return "user-defined";

            switch (dimensionDefinition.Text)
            {
                case "Skill":
                case "Role":
                case "Position":
                case "Area":
                case "User":
                case "My Team":
                case "Location":
                    return "system";

                default:
                    return "fixed";
            }
        }

        private static bool IsDateTimeReport(ReportSet reportSet)
        {
            return (reportSet == ReportSet.Case
                || reportSet == ReportSet.Process
                || reportSet == ReportSet.CaseByProcess);
        }

        /// <summary>
        /// Turns a stored from-offset into a start date at midnight. The length is negated first,
        /// so a positive length reaches back in time: DaysAgo with length 3 on the 10th of a month
        /// gives the 7th. MonthsAgo uses AddMonths, which clamps the day, so from a 31st one month
        /// back into a 30-day month gives the 30th. YearsAgo ignores the length and gives January 1
        /// two years back. StartOfLastYear gives January 1 of last year. Today, Custom and any
        /// other type give January 1 of the current year.
        /// </summary>
        private static DateTime GetDateFromFromOffsetParameters(EDateOffsetType fromOffsetType, int fromOffsetLength)
        {
            DateTime dateTime;
            int toSubtract = fromOffsetLength * -1;

            switch (fromOffsetType)
            {
                case EDateOffsetType.Today:
                    dateTime = new DateTime(DateTime.Today.Year, 1, 1);
                    break;

                case EDateOffsetType.Custom:
                    dateTime = new DateTime(DateTime.Today.Year, 1, 1);
                    break;

                case EDateOffsetType.YearsAgo:
                    dateTime = new DateTime(DateTime.Today.AddYears(-2).Year, 1, 1);
                    break;

                case EDateOffsetType.MonthsAgo:
                    dateTime = new DateTime(DateTime.Today.AddMonths(toSubtract).Year, DateTime.Today.AddMonths(toSubtract).Month, DateTime.Today.AddMonths(toSubtract).Day);
                    break;

                case EDateOffsetType.DaysAgo:
                    dateTime = new DateTime(DateTime.Today.AddDays(toSubtract).Year, DateTime.Today.AddDays(toSubtract).Month, DateTime.Today.AddDays(toSubtract).Day);
                    break;

                case EDateOffsetType.StartOfLastYear:
                    dateTime = new DateTime(DateTime.Today.AddYears(-1).Year, 1, 1);
                    break;

                default:
                    dateTime = new DateTime(DateTime.Today.Year, 1, 1);
                    break;
            }

            return dateTime;
        }
    }
}
