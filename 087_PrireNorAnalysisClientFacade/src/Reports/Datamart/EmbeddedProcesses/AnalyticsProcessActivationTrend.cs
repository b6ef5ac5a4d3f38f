/*
 * Builds an activation trend for one embedded task by counting, per date bucket, the cases created
 * in the filtered range. GetEmbeddedProcessesInfo first picks the bucket size from the range
 * length and stores it with the range start's day and month in instance fields. It then fills the
 * date-part placeholders through the database helper and runs the query against the analysis ODS.
 * Each grouped row is mapped to a date and a count, and the row mapping reads those fields, so
 * they must be set before it runs. The detail list is not supported.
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
	internal class AnalyticsProcessActivationTrend 
		: EmbeddedProcessBase
		, IEmbeddedProcessSolver
	{
		/// <summary>
		/// Bucket unit for the current call: DAY, MONTH or YEAR. It is used as the SQL column
		/// alias, to read that column back, and to decide which date parts come from the row.
		/// </summary>
		private string _typeOfMeasure;
		/// <summary>
		/// Month of the range start, used as the month of every row when buckets are YEAR.
		/// </summary>
		private int _baseMonth;
		/// <summary>
		/// Day of the range start, used as the day of every row when buckets are MONTH or YEAR.
		/// </summary>
		private int _baseDay;

        private readonly ICaseIdentifierService _caseIdentifierService;

		/// <summary>
		/// Three UNION ALL branches read the same task's cases from open work items, closed work
		/// items and the closed-case store; {0} is the date-part expression and {1} the unit name,
		/// which becomes the result column read back by that name. {2} and {3} are the year and
		/// month parts (the year again for YEAR, so a year is not split by month).
		/// </summary>
		internal const string Query = @"  SELECT       {0} AS {1},       {2} AS activationYear,       {3} AS activationMonth,       COUNT(*) AS activations  FROM   (      SELECT cascreationdate       FROM (        SELECT wfc.*        FROM VWBA_WFE_WFCASE wfc        INNER JOIN WORKITEM wi on wfc.idcase = wi.idCase        WHERE wi.idTask = @taskId         ) c       {DIMENSION_JOIN}        WHERE 1=1       {DIMENSION_CONDITION}       AND cascreationDate >= @dateFrom       AND cascreationDate <= @dateTo       UNION ALL       SELECT cascreationdate       FROM (       SELECT wfc.*        FROM WFCASE wfc        INNER JOIN WORKITEMCL wi on wfc.idcase = wi.idCase        WHERE wi.idTask = @taskId         ) c       {DIMENSION_JOIN}        WHERE  1=1       {DIMENSION_CONDITION}       AND cascreationDate >= @dateFrom       AND cascreationDate <= @dateTo       UNION ALL       SELECT cascreationdate       FROM (       SELECT wfc.*        FROM BADSCLOSEDCASES wfc        INNER JOIN BADSCLOSEDCASEACTIVITIES wi on wfc.idcase = wi.idCase        WHERE wi.idTask = @taskId        ) c       {DIMENSION_JOIN}        WHERE  1=1       {DIMENSION_CONDITION}        AND cascreationDate >= @dateFrom       AND cascreationDate <= @dateTo   ) c  GROUP BY {0}, {2}, {3} ";

		public AnalyticsProcessActivationTrend(
            IFilterDimensionManager dimensionSolver,
            IConfigurationService configurationService,
            ICaseIdentifierService caseIdentifierService)
            :
			base(dimensionSolver, configurationService)
		{
            _caseIdentifierService = caseIdentifierService;
		}
 
		/// <summary>
		/// Uses whole days of the difference, with partial days truncated. 1 Jan to 2 Feb is 32
		/// days, which gives DAY. 1 Jan to 3 Feb is 33 days, which gives MONTH. A range of exactly
		/// 366 days is still MONTH, and only 367 or more gives YEAR.
		/// </summary>
		private string GetTimeUnits(DateTime dateFrom, DateTime dateTo)
		{
			var difference = dateTo.Subtract(dateFrom);

			if (difference.Days <= 32)
			{
				return "DAY";
			}

			if (difference.Days > 366)
			{
				return "YEAR";
			}

			return "MONTH";
		}

		/// <summary>
		/// Bucketed rows carry no date part finer than the bucket, so the finer parts come from the
		/// range start. For example, with MONTH buckets and a start of 15 March 2023, every row gets
		/// day 15.
		/// </summary>
		private void SetBaseDate(DateTime dateFrom)
		{
			_baseDay = dateFrom.Day;
			_baseMonth = dateFrom.Month;
		}

		public IModel GetEmbeddedProcessesInfo(IQueryParams parameters, IDatabaseHelper helper, ICredential credential)
		{
			// A direct cast, so any other IQueryParams implementation throws InvalidCastException
			// here.
			var param = (FilterParameter)parameters;
            var dateTo = Convert.ToDateTime(param.ReportFilters.Time.DateTo, CultureInfo.InvariantCulture);
			var dateFrom = Convert.ToDateTime(param.ReportFilters.Time.DateFrom, CultureInfo.InvariantCulture);

			// Must run before the string.Format below and before the row mapping, which both read
			// _typeOfMeasure.
			_typeOfMeasure = GetTimeUnits(dateFrom, dateTo);

			SetBaseDate(dateFrom);

			var processItem = _caseIdentifierService.GetEmbeddedProcess(credential, param.ReportFilters.Process);
			// Runs before string.Format because that call throws FormatException on any brace
			// marker that is not numeric. The dimension markers therefore have to be gone by then,
			// leaving only {0} to {3}.
			var namedQuery = ApplyFilters(param, Query, "process", true);
			namedQuery = string.Format(
                CultureInfo.InvariantCulture,
                namedQuery, 
                helper.GetDatePartClause("casCreationDate", _typeOfMeasure),
                _typeOfMeasure,
                helper.GetDatePartClause("casCreationDate", "YEAR"),
                helper.GetDatePartClause("casCreationDate",
                    _typeOfMeasure.Equals("YEAR", StringComparison.InvariantCultureIgnoreCase) ? "YEAR" : "MONTH"));
			// Moves the upper bound to midnight after DateTo so the <= comparison takes in cases
			// created at any time on the last day. For example, DateTo 31 March becomes 1 April
			// 00:00.
			var dateToNextDay = dateTo.AddDays(1);
			var activationModel = new ActivationTrendModel();
			// The provider is disposed when the block ends, after the rows have been copied into
			// the model.
			using (var hlp = OdsDataProviderUtils.GetOdsDataProvider(EOdsType.Analysis, CConfiguration.DefaultConfiguration))
			{
				hlp.AddParameter("@dateFrom", EDataType.DateTime, 8, dateFrom);
				hlp.AddParameter("@dateTo", EDataType.DateTime, 8, dateToNextDay);
				// The same @taskId is used by all three UNION ALL branches.
				hlp.AddParameter("@taskId", EDataType.Int, 4, processItem.TaskId);

				var dsResult = hlp.RunQuery(namedQuery, "DATA");

				var data = dsResult.Tables["DATA"];
				activationModel.Scale = _typeOfMeasure;
				// For DAY buckets, the day comes from the column named DAY and the month from
				// activationMonth. For MONTH buckets, the day is _baseDay and the month comes from
				// the row. For YEAR buckets, both day and month are the base values. The year
				// always comes from activationYear.
				activationModel.Rows = data.Rows
					.Cast<DataRow>()
					.Select(
						row => new TrendModelItem
						{
							Activations = Convert.ToInt32(row["activations"], CultureInfo.InvariantCulture),
							Date = new DateModel
							{
								Day = _typeOfMeasure.Equals("DAY", StringComparison.InvariantCultureIgnoreCase) ?
									Convert.ToInt32(row[_typeOfMeasure], CultureInfo.InvariantCulture) :
									_baseDay,
								Month = !_typeOfMeasure.Equals("YEAR", StringComparison.InvariantCultureIgnoreCase) ?
									Convert.ToInt32(row["activationMonth"], CultureInfo.InvariantCulture) :
									_baseMonth,
								Year = Convert.ToInt32(row["activationYear"], CultureInfo.InvariantCulture)
							}
						}).ToList();

			}

			return activationModel;
		}

        public DataSet GetEmbeddedDetailList(
            IQueryParams parameters, 
            IDatabaseHelper helper, 
            ICredential credential)
        {
            // This report has no case list, so every call throws.
            throw new NotSupportedException();
        }
    }
}
