/*
 * Produces the activity summary for one embedded task and the case list behind each of its counts.
 * The summary is the number of new, closed and aborted cases in the date range, plus closed cases
 * as a percentage of new ones. GetEmbeddedProcessesInfo runs a single aggregate query whose UNION
 * ALL branches each fill one counter, with zeros in the other two, and an outer SUM folds them
 * into one row. GetEmbeddedDetailList turns the requested column name into a state filter and a
 * date filter, then splices those and the customized columns into DetailQuery. Both methods push
 * the range end one day forward.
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

namespace PrireNor.Analysis.ClientFacade.Reports.Datamart.EmbeddedProcesses
{
	internal class AnalyticsProcessActivitySummary 
		: EmbeddedProcessBase
		, IEmbeddedProcessSolver
	{
        private readonly ICaseIdentifierService _caseIdentifierService;
        private readonly ICustomizedColumnService _customizedColumnService;

		/// <summary>
		/// New cases are counted from three sources: open work items, closed work items and the
		/// closed-case store. The first two branches also require hasCaseNumber = 1 and a state
		/// other than 3. Closed and aborted cases are counted only from the closed-case store by
		/// solution date, using state 5 and state 4, the same values GetColumnCondition uses.
		/// COUNT(*) counts joined rows, one per work item of the task.
		/// </summary>
		internal const string Query = "   SELECT\tSUM (newCases) as newCases,            SUM (closedCases) as closedCases,            SUM (abortedCases) as abortedCases    FROM (        SELECT  COUNT(*) AS newCases,                 0        AS closedCases,                0        AS abortedCases        FROM (       SELECT wfc.*            FROM VWBA_WFE_WORKITEM wi            LEFT OUTER JOIN VWBA_WFE_WFCASE wfc ON wfc.idCase = wi.idCase            WHERE wi.idTask IN (@taskId)        ) c        {DIMENSION_JOIN}           WHERE  1 = 1        {DIMENSION_CONDITION}           AND casCreationDate >= @dateFrom         AND casCreationDate <= @dateTo        AND c.hasCaseNumber = 1        AND c.idCaseState <> 3        UNION ALL        SELECT  COUNT(*) AS newCases,                0        AS closedCases,                0        AS abortedCases        FROM (           SELECT wfc.*            FROM VWBA_WFE_WORKITEMCL wi            LEFT OUTER JOIN VWBA_WFE_WFCASE wfc ON wfc.idCase = wi.idCase            WHERE wi.idTask IN (@taskId)        ) c        {DIMENSION_JOIN}           WHERE  1 = 1        {DIMENSION_CONDITION}           AND casCreationDate >= @dateFrom        AND casCreationDate <= @dateTo        AND c.hasCaseNumber = 1        AND c.idCaseState <> 3        UNION ALL        SELECT  COUNT(*) AS newCases,                0        AS closedCases,                0        AS abortedCases        FROM  (            SELECT wfc.*            FROM BADSCLOSEDCASEACTIVITIES wi            LEFT OUTER JOIN BADSCLOSEDCASES wfc ON wfc.idCase = wi.idCase            WHERE wi.idTask IN (@taskId)        )c        {DIMENSION_JOIN}           WHERE  1 = 1        {DIMENSION_CONDITION}           AND casCreationDate >= @dateFrom        AND casCreationDate <= @dateTo        UNION ALL        SELECT  0        AS newCases,                COUNT(*) AS closedCases,                0        AS abortedCases        FROM (           SELECT wfc.*            FROM BADSCLOSEDCASEACTIVITIES wi            LEFT OUTER JOIN BADSCLOSEDCASES wfc ON wfc.idCase = wi.idCase            WHERE wi.idTask IN (@taskId)        )c        {DIMENSION_JOIN}           WHERE  1 = 1        {DIMENSION_CONDITION}           AND idCaseState = 5        AND casSolutionDate >= @dateFrom        AND casSolutionDate <= @dateTo        UNION ALL        SELECT  0        AS newCases,                0        AS closedCases,                COUNT(*) AS abortedCases        FROM (           SELECT wfc.*            FROM BADSCLOSEDCASEACTIVITIES wi            LEFT OUTER JOIN BADSCLOSEDCASES wfc ON wfc.idCase = wi.idCase            WHERE wi.idTask IN (@taskId)        ) c        {DIMENSION_JOIN}           WHERE  1 = 1        {DIMENSION_CONDITION}           AND idCaseState = 4        AND casSolutionDate >= @dateFrom        AND casSolutionDate <= @dateTo    ) ALLCASES ";

		/// <summary>
		/// The three branches read the same sources as the new-case branches of Query. The
		/// {COLUMN_TYPE_CONDITION} and {STATE_CONDITION} markers are the only state and date
		/// filters here. When both are empty, every case of the task is listed with no date limit.
		/// </summary>
		internal const string DetailQuery = @" (   SELECT {CUSTOMIZED_COLUMNS}      FROM (           SELECT wfc.*            FROM VWBA_WFE_WORKITEM wi            LEFT OUTER JOIN VWBA_WFE_WFCASE wfc ON wfc.idCase = wi.idCase            WHERE wi.idTask IN (@taskId)        ) c      {DIMENSION_JOIN}      {CUSTOMIZED_COLUMNS_JOIN}      WHERE 1=1      {DIMENSION_CONDITION}      {COLUMN_TYPE_CONDITION}      {STATE_CONDITION}      AND hasCaseNumber = 1  )  UNION ALL  (   SELECT {CUSTOMIZED_COLUMNS}      FROM (           SELECT wfc.*            FROM VWBA_WFE_WORKITEMCL wi            LEFT OUTER JOIN VWBA_WFE_WFCASE wfc ON wfc.idCase = wi.idCase            WHERE wi.idTask IN (@taskId)        ) c      {DIMENSION_JOIN}      {CUSTOMIZED_COLUMNS_JOIN}      WHERE 1=1      {DIMENSION_CONDITION}      {COLUMN_TYPE_CONDITION}      {STATE_CONDITION}      AND hasCaseNumber = 1  )  UNION ALL  (   SELECT {CUSTOMIZED_COLUMNS}      FROM (           SELECT wfc.*            FROM BADSCLOSEDCASEACTIVITIES wi            LEFT OUTER JOIN BADSCLOSEDCASES wfc ON wfc.idCase = wi.idCase            WHERE wi.idTask IN (@taskId)        ) c      {DIMENSION_JOIN}      {CUSTOMIZED_COLUMNS_JOIN}      WHERE 1=1      {DIMENSION_CONDITION}      {COLUMN_TYPE_CONDITION}      {STATE_CONDITION}  ) ";

		/// <summary>
		/// Matching is case-sensitive, and any name other than open, closed or aborted yields an
		/// empty string, which means no state filter. The open filter keeps states of 0 or more
		/// except 3.
		/// </summary>
		private string GetColumnCondition(string columnName)
		{
			var columnCondition = string.Empty;
			switch (columnName)
			{
				case "open":
					columnCondition = " AND idCaseState >= 0 "
									+ " AND idCaseState <> 3 ";
					break;

				case "closed":
					columnCondition = " AND idCaseState = 5 ";
					break;

				case "aborted":
					columnCondition = " AND idCaseState = 4 ";
					break;
			}

			return columnCondition;
		}

		/// <summary>
		/// Open cases are limited by creation date, and closed or aborted cases by solution date,
		/// in the same way as the matching branches of Query. An unknown name yields no date
		/// filter.
		/// </summary>
		private string GetDateCondition(string columnName)
		{
			var dateCondition = string.Empty;
			switch (columnName)
			{
				case "open":
					dateCondition = " AND casCreationDate >= @dateFrom "
									+ " AND casCreationDate <= @dateTo ";
					break;

				case "closed":
				case "aborted":
					dateCondition = " AND casSolutionDate >= @dateFrom "
									+ " AND casSolutionDate <= @dateTo ";
					break;
			}

			return dateCondition;
		}

		public AnalyticsProcessActivitySummary(
            IFilterDimensionManager dimensionSolver, 
            IConfigurationService configurationService,
            ICaseIdentifierService caseIdentifierService,
            ICustomizedColumnService customizedColumnService)
            :
			base(dimensionSolver, configurationService)
		{
            _caseIdentifierService = caseIdentifierService;
            _customizedColumnService = customizedColumnService;
		}

		public IModel GetEmbeddedProcessesInfo(IQueryParams parameters, IDatabaseHelper helper, ICredential credential)
		{
			var param = (FilterParameter)parameters;
			// Only the dimension markers remain to be filled in Query, because its values come
			// from bound parameters.
			var namedQuery = ApplyFilters(param, Query, "process", true);
			var dateFrom = Convert.ToDateTime(param.ReportFilters.Time.DateFrom, CultureInfo.InvariantCulture);
			// Moves the bound to midnight after DateTo so the whole last day is included.
			var dateTo = Convert.ToDateTime(param.ReportFilters.Time.DateTo, CultureInfo.InvariantCulture).AddDays(1);
			var processItem = _caseIdentifierService.GetEmbeddedProcess(credential, param.ReportFilters.Process);
			var activitySummaryModel = new ActivitySummaryModel();
			using (var hlp = OdsDataProviderUtils.GetOdsDataProvider(EOdsType.Analysis, CConfiguration.DefaultConfiguration))
			{
				hlp.AddParameter("@dateFrom", EDataType.DateTime, 8, dateFrom);
				hlp.AddParameter("@dateTo", EDataType.DateTime, 8, dateTo);
				hlp.AddParameter("@taskId", EDataType.Int, 4, processItem.TaskId);

				var dsResult = hlp.RunQuery(namedQuery, "DATA");

				var data = dsResult.Tables["DATA"];
				// An aggregate with no GROUP BY returns exactly one row, so First() reads that row
				// for each of the three counters.
				activitySummaryModel.NewCases = Convert.ToInt32(data.Rows.Cast<DataRow>().First()["newCases"], CultureInfo.InvariantCulture);
				activitySummaryModel.ClosedCases = Convert.ToInt32(data.Rows.Cast<DataRow>().First()["closedCases"], CultureInfo.InvariantCulture);
				activitySummaryModel.AbortedCases = Convert.ToInt32(data.Rows.Cast<DataRow>().First()["abortedCases"], CultureInfo.InvariantCulture);
				// The ratio is rounded to two decimals before being multiplied by 100. For
				// example, 7 closed of 9 new gives 0.777…, then 0.78, then 78. With zero new cases
				// the result is 0. Closed and new cases are counted by different dates, so the
				// result can exceed 100: 5 closed against 4 new gives 125.
				activitySummaryModel.Effectiveness =
					Math.Round(
						(activitySummaryModel.NewCases == 0) ?
						0 :
						Convert.ToDouble(activitySummaryModel.ClosedCases) / Convert.ToDouble(activitySummaryModel.NewCases),
						2) * 100;

				// ParentProcessId is taken from the embedded-process lookup.
				activitySummaryModel.Embedded =
					new EmbeddedInfo
					{
						Embedded = true,
						TaskGuid = processItem.TaskGuid,
						TaskId = processItem.TaskId,
						ParentProcessId = processItem.ParentProcessId
					};
			}

			return activitySummaryModel;
		}

		/// <summary>
		/// The task id comes straight from the detail-list filter rather than from the case
		/// identifier service. Customized columns and joins are keyed by the parent process id of
		/// that filter.
		/// </summary>
		public DataSet GetEmbeddedDetailList(IQueryParams parameters, IDatabaseHelper helper, ICredential credential)
		{
			var param = (FilterParameter)parameters;
			var columnCondition = GetColumnCondition(param.ReportFilters.DetailList.ColumnName);
			var dateCondition = GetDateCondition(param.ReportFilters.DetailList.ColumnName);

			// Dimension markers are filled first, then the customized select list and joins, then
			// the state and date conditions chosen above.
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
				.Replace("{COLUMN_TYPE_CONDITION}", columnCondition)
				.Replace("{STATE_CONDITION}", dateCondition);
			// Both date parameters are always added. Whether @dateFrom and @dateTo are used
			// depends on whether GetDateCondition returned a filter.
			var query = new QuerySentence(baseQuery);
			query.Params.Add(new QueryParam("@taskId", EDataType.Int, 4, param.ReportFilters.DetailList.Embedded.Task.Id));
			var dateFrom = Convert.ToDateTime(param.ReportFilters.Time.DateFrom, CultureInfo.InvariantCulture);
            query.Params.Add(new QueryParam("@dateFrom", EDataType.DateTime, 8, dateFrom));
			// Extends the range end to midnight after DateTo, as in the summary.
			var dateTo = Convert.ToDateTime(param.ReportFilters.Time.DateTo, CultureInfo.InvariantCulture).AddDays(1);
            query.Params.Add(new QueryParam("@dateTo", EDataType.DateTime, 8, dateTo));

			var dataTable = GetData(query, "CASETABLE");
			var result = new DataSet();
			result.Locale = CultureInfo.InvariantCulture;
			// Copy is used because a DataTable that already belongs to another DataSet cannot be
			// added to a second one.
			result.Tables.Add(dataTable.Copy());

			// Receives the finished DataSet, so it has to run after the table has been added.
			_customizedColumnService.ConfigureResultList(
                result,
				true,
				param.ReportFilters.DetailList.Embedded.ParentProcess.Id,
				EInstanceType.Workitem,
				param.ReportFilters.DetailList.ReportName,
				credential);

			return result;
		}
	}
}
