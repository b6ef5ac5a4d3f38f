/*
 * Computes cycle-time figures for the cases of one embedded task that were closed with state 5 in
 * the date range. The figures are the case count, the mean and sample standard deviation of their
 * durations in days, an expected duration from process metadata, and an on-time versus overdue
 * split. The query returns each case's duration in minutes from a configurable column.
 * GetDurationsForData converts those minutes in memory into the hours, days and months columns,
 * and the statistics are then taken over the days column. GetEmbeddedDetailList lists the same
 * closed cases, optionally narrowed to on-time or overdue ones.
 */
using System;
using System.Data;
using System.Globalization;
using System.Linq;
using PrireNor.Analysis.ClientFacade.Reports.Transactional.EmbeddedProcesses;
using Prirenor.DA;
using Prirenor.DA.Defs;
using PrireNor.Defs;
using PrireNor.WFES.Query.DA.Ods;
using Prirenor.Settings;
using Prirenor.UtilCommon;

namespace PrireNor.Analysis.ClientFacade.Reports.Datamart.EmbeddedProcesses
{
	internal class AnalyticsProcessCycleTimeSummary
	 : EmbeddedProcessBase
		, IEmbeddedProcessSolver
	{
		/// <summary>
		/// Expected duration in days for the current call, derived from the parent process's
		/// estimate in hours.
		/// </summary>
		private double _expectedDurationDays;
		private string _durationColumnName;
		/// <summary>
		/// Names the result column the statistics read, and GetDurationsForData writes that same
		/// column.
		/// </summary>
		private const string _durationUnit = "days";
		private const int _roundDecimal = 4;
        private readonly IMetadataHelper _metadataHelper; 

		/// <summary>
		/// {0} receives the helper's wrapping of the duration column. The hours, days and months
		/// columns are zero-valued placeholders filled in memory. The inner join to WORKFLOW drops
		/// cases whose workflow row is missing.
		/// </summary>
		internal const string Query = @"   SELECT  c.idCase,            c.casCreationDate,            c.casSolutionDate,            c.casEstimatedSolutionDate,            {0} as minutes,            0.0 as hours,            0.0 as days,            0.0 as months    FROM (           SELECT wfc.*            FROM BADSCLOSEDCASEACTIVITIES wi            LEFT OUTER JOIN BADSCLOSEDCASES wfc ON wfc.idCase = wi.idCase            WHERE wi.idTask IN (@taskId)    ) c    INNER JOIN WORKFLOW w on w.idworkflow = c.idworkflow    {DIMENSION_JOIN}    WHERE idcasestate = 5    AND casSolutionDate >= @dateFrom    AND casSolutionDate <= @dateTo    {DIMENSION_CONDITION} ";

        private readonly ICaseIdentifierService _caseIdentifierService;
        private readonly ICustomizedColumnService _customizedColumnService;

        /// <summary>
        /// Has the same state and solution-date limits as Query. {COLUMN_TYPE_CONDITION} adds the
        /// on-time or overdue split.
        /// </summary>
        internal const string DetailQuery = @" SELECT {CUSTOMIZED_COLUMNS}   FROM (           SELECT wfc.*            FROM BADSCLOSEDCASEACTIVITIES wi            LEFT OUTER JOIN BADSCLOSEDCASES wfc ON wfc.idCase = wi.idCase            WHERE wi.idTask IN (@taskId)    ) c   {DIMENSION_JOIN}   {CUSTOMIZED_COLUMNS_JOIN}   WHERE 1=1   {DIMENSION_CONDITION}   {COLUMN_TYPE_CONDITION}   AND idcasestate = 5   AND casSolutionDate >= @dateFrom   AND casSolutionDate <= @dateTo ";

		private string GetDurationColumn()
		{
			// Uses the configured column expression when the setting is present, otherwise
			// c.duration.
			return CSettingsFactory.Settings["AnalyticsCaseDurationColum"] ?? "c.duration";
		}

		/// <summary>
		/// Needs a minutes column. The hours, days and months columns are each filled only if
		/// present. For example, 960 minutes on a schema of 8 hours a day gives 16 hours, 2 days
		/// and 2/30 (about 0.0667) months, since a month is taken as 30 working days.
		/// </summary>
		private void GetDurationsForData(DataTable data, string dateFromColumn, string dateToColumn)
		{
			var hoursColumn = data.Columns.Contains("hours") ? data.Columns["hours"] : null;
			var daysColumn = data.Columns.Contains(_durationUnit) ? data.Columns[_durationUnit] : null;
			var monthsColumn = data.Columns.Contains("months") ? data.Columns["months"] : null;
			var minutesColumn = data.Columns["minutes"];

			foreach (DataRow row in data.Rows)
			{
				// When the stored minutes are null, the working time between the two date columns
				// is computed with the working-time schema instead.
				var timeworked = row[minutesColumn] == DBNull.Value
					? WorkingTimeSchemaHelper.GetTimeWorkedWithSchema(
						Convert.ToDateTime(row[dateFromColumn], CultureInfo.InvariantCulture),
						Convert.ToDateTime(row[dateToColumn], CultureInfo.InvariantCulture))
					: Convert.ToDouble(row[minutesColumn], CultureInfo.InvariantCulture);

				// Partial minutes are dropped before any unit conversion.
				timeworked = Math.Floor(timeworked);

				if (hoursColumn != null)
				{
					row[hoursColumn] = timeworked/60;
				}

				if (daysColumn != null)
				{
					row[daysColumn] = timeworked/(60*WorkingTimeSchemaHelper.GetHoursDayWithSchema(null));
				}

				if (monthsColumn != null)
				{
					row[monthsColumn] = timeworked/(30*60*WorkingTimeSchemaHelper.GetHoursDayWithSchema(null));
				}
			}
		}

		/// <summary>
		/// Matching is case-sensitive, and an unknown name yields no extra filter. A case with a
		/// null estimated date matches neither condition in SQL.
		/// </summary>
		private string GetColumnCondition(string columnName)
		{
			var columnCondition = string.Empty;
			switch (columnName)
			{
				case "ontime":
					columnCondition = " AND casSolutionDate <= casEstimatedSolutionDate ";
					break;

				case "overdue":
					columnCondition = " AND casSolutionDate > casEstimatedSolutionDate ";
					break;
			}

			return columnCondition;
		}

		public AnalyticsProcessCycleTimeSummary(
            IFilterDimensionManager dimensionSolver,
            IConfigurationService configurationService,
            ICaseIdentifierService caseIdentifierService,
            ICustomizedColumnService customizedColumnService,
            IMetadataHelper metadataHelper
            )
			: base(dimensionSolver, configurationService)
		{
            _caseIdentifierService = caseIdentifierService;
            _customizedColumnService = customizedColumnService;
            _metadataHelper = metadataHelper;
		}

		public IModel GetEmbeddedProcessesInfo(IQueryParams parameters, IDatabaseHelper helper, ICredential credential)
		{
			var param = (FilterParameter)parameters;
			var namedQuery = ApplyFilters(param, Query, "process", true);
			var dateFrom = Convert.ToDateTime(param.ReportFilters.Time.DateFrom, CultureInfo.InvariantCulture);
			// Moves the bound to midnight after DateTo so cases solved at any time on the last day
			// are included.
			var dateTo = Convert.ToDateTime(param.ReportFilters.Time.DateTo, CultureInfo.InvariantCulture).AddDays(1);
			var processItem = _caseIdentifierService.GetEmbeddedProcess(credential, param.ReportFilters.Process);
			var parentProcessId = processItem.ParentProcessId;

			var estimatedDurationHours = _metadataHelper.GetEstimateDurationByProcess(parentProcessId);
			// The conversion factor comes from the working-time schema, so the expected days
			// follow the same schema as the measured durations.
			_expectedDurationDays = estimatedDurationHours*WorkingTimeSchemaHelper.GetFactorConversionforDays(null);
			_durationColumnName = helper.GetAverageDurationText(GetDurationColumn());
			// Formatting happens after ApplyFilters. Any brace marker that is not numeric and
			// still left at this point would make string.Format throw.
			namedQuery = string.Format(CultureInfo.InvariantCulture, namedQuery, _durationColumnName);
			var model = new CycleTimeModel();
			using (var hlp = OdsDataProviderUtils.GetOdsDataProvider(EOdsType.Analysis, CConfiguration.DefaultConfiguration))
			{
				hlp.AddParameter("@dateFrom", EDataType.DateTime, 8, dateFrom);
				hlp.AddParameter("@dateTo", EDataType.DateTime, 8, dateTo);
				hlp.AddParameter("@taskId", EDataType.Int, 4, processItem.TaskId);

				var dsResult = hlp.RunQuery(namedQuery, "DATA");
				var data = dsResult.Tables["DATA"];
				var closedcases = data.Rows.Count;
				double averageDuration = 0;
				double totalsquares = 0;
				var totalAccomplishedCases = 0;
				var variance = 0.0;
				var stardardDeviation = 0.0;

				// Must run before the statistics below, which read the days column this call
				// fills. The name casSolutiondate still finds casSolutionDate because DataTable
				// column lookup falls back to a case-insensitive match.
				GetDurationsForData(data, "casCreationDate", "casSolutiondate");

				// The guard matters because Enumerable.Average throws on an empty sequence.
				if (closedcases > 0)
				{
					// Counts rows that have an estimated date and a solution date strictly earlier
					// than it.
					totalAccomplishedCases = data.Rows.Cast<DataRow>().Count(
						row => !UtilCommons.IsNull(row["casEstimatedSolutionDate"])
						       && Convert.ToDateTime(row["casSolutionDate"], CultureInfo.InvariantCulture) <
						       Convert.ToDateTime(row["casEstimatedSolutionDate"], CultureInfo.InvariantCulture));

					averageDuration = data.Rows.Cast<DataRow>().Average(row => Convert.ToDouble(row[_durationUnit], CultureInfo.InvariantCulture));
					totalsquares = data.Rows.Cast<DataRow>().Sum(row => Math.Pow( Convert.ToDouble(row[_durationUnit],CultureInfo.InvariantCulture) - averageDuration,2));
				}
	
				// Sample variance divides by n − 1, and fewer than two cases give 0. For example,
				// durations of 2 and 4 days have a mean of 3, a sum of squares of 2, a variance of
				// 2 and a deviation of about 1.4142.
				variance = closedcases < 2 ? 0 : totalsquares/(Convert.ToDouble(closedcases) - 1);

				stardardDeviation = closedcases == 0 ? 0 : Math.Sqrt(variance);

				// Durations are rounded to four decimals.
				model.SummaryTable = new CycleTimeSummary
				{
					ClosedCases = data.Rows.Count,
					AverageDuration = Math.Round(averageDuration, _roundDecimal),
					ExpectedDuration = Math.Round(_expectedDurationDays, _roundDecimal),
					StardardDeviation = Math.Round(stardardDeviation, _roundDecimal),
					TotalAccomplishedCases = totalAccomplishedCases
				};

				// Overdue is every closed case not counted as on time, including those with no
				// estimated date.
				model.CaseState = new CycleTimePie
				{
					OnTime = totalAccomplishedCases,
					Overdue = data.Rows.Count - totalAccomplishedCases
				};

				// ParentProcessId here is taken from EmbeddedWorkflowId of the lookup.
				model.Embedded = new EmbeddedInfo
				{
					Embedded = true,
					TaskGuid = processItem.TaskGuid,
					TaskId = processItem.TaskId,
					ParentProcessId = processItem.EmbeddedWorkflowId
				};
			}

			return model;
		}

		public DataSet GetEmbeddedDetailList(IQueryParams parameters, IDatabaseHelper helper, ICredential credential)
		{
			var param = (FilterParameter)parameters;
			var columnCondition = GetColumnCondition(param.ReportFilters.DetailList.ColumnName);
			// Dimension markers are filled first, then the customized select list and joins for
			// the detail-list parent process, then the on-time or overdue condition.
			var baseQuery = ApplyFilters(param, DetailQuery, "process", true)
				.Replace("{CUSTOMIZED_COLUMNS}", 
					_customizedColumnService.GetCaseListSelectFields(
                            true,
							param.ReportFilters.DetailList.Embedded.ParentProcess.Id, 
							param.ReportFilters.DetailList.ReportName))
				.Replace("{CUSTOMIZED_COLUMNS_JOIN}", 
					_customizedColumnService.GetCaseListCustomizedColumnJoins(
						param.ReportFilters.DetailList.Embedded.ParentProcess.Id, 
						CasesType.Both,
						true,
						true))
                .Replace("{COLUMN_TYPE_CONDITION}", columnCondition);
			var query = new QuerySentence(baseQuery);
			query.Params.Add(new QueryParam("@taskId", EDataType.Int, 4, param.ReportFilters.DetailList.Embedded.Task.Id));
			var dateFrom = Convert.ToDateTime(param.ReportFilters.Time.DateFrom, CultureInfo.InvariantCulture);
            query.Params.Add(new QueryParam("@dateFrom", EDataType.DateTime, 8, dateFrom));
			// Extends the range end to midnight after DateTo, matching the summary query.
			var dateTo = Convert.ToDateTime(param.ReportFilters.Time.DateTo, CultureInfo.InvariantCulture).AddDays(1);
            query.Params.Add(new QueryParam("@dateTo", EDataType.DateTime, 8, dateTo));
			var dataTable = GetData(query, "CASETABLE");
			var dataSet = new DataSet();
            dataSet.Locale = CultureInfo.InvariantCulture;
            // Copy is used because a DataTable that already belongs to another DataSet cannot be
            // added to this one.
            dataSet.Tables.Add(dataTable.Copy());

            _customizedColumnService.ConfigureResultList(
                dataSet,
				true,
				param.ReportFilters.DetailList.Embedded.ParentProcess.Id,
				EInstanceType.Workitem,
				param.ReportFilters.DetailList.ReportName,
				credential);

            return dataSet;
		}
	}
}
