/*
 * Builds the counter summary report. GetQuery fills the placeholders of a four-way UNION ALL
 * template and binds the date and user parameters. BuildModel then turns the returned rows into
 * counter items. GetQuery also records whether the chosen sensor is case based and, if so, the
 * total of open plus closed cases. BuildModel reads both fields, so it must run after GetQuery on
 * the same instance. GetDetailsQuery and BuildQueryForDetailList form a separate path that lists
 * the distinct cases behind one counter, with customized columns.
 */
using System;
using System.Data;
using System.Globalization;
using System.Linq;
using PrireNor.Defs;
using Prirenor.DA.Defs;
using Prirenor.DataServices;

namespace PrireNor.Analysis.ClientFacade.Reports.Transactional
{
    internal class CounterSummaryTable : QueryResolverBase, IQueryResolver
    {
        /// <summary>
        /// Sum of the open and closed case counts, set in GetQuery only for case-based sensors; it
        /// is the divisor of every row's percentage.
        /// </summary>
        private double _totalCases;
        /// <summary>
        /// Set on every GetQuery call; when false, BuildModel leaves Cases and Percentage unset and
        /// skips TotalCases.
        /// </summary>
        private bool _isCaseBased;
        private readonly ICountCaseFactory _countCaseFactory;

        /// <summary>
        /// Each of the four branches pairs WORKITEM or WORKITEMCL with WFCASE or WFCASECL and
        /// counts instances per counter per case. The outer query sums the instances and counts
        /// distinct cases. For example, a case with two hits in WORKITEM and one in WORKITEMCL
        /// gives two inner rows, so instances is 3 but cases is 1. Each placeholder appears in all
        /// four branches, and string.Replace swaps every occurrence at once.
        /// </summary>
        internal const string query = @"
   SELECT idCounter id, counterDisplayName counter, SUM(instances) instances, count(DISTINCT(idcase)) cases 
   FROM 
   ((
      SELECT co.idCounter, co.counterDisplayName, count(*) instances, wi.idcase idcase
      FROM WORKITEM wi
      INNER JOIN WFCASE c on wi.idCase = c.idCase
      INNER JOIN TASK t ON wi.idTask = t.idTask
      INNER JOIN GRCOUNTER co ON t.idTask = co.idTask
      {DIMENSION_JOIN}
      WHERE co.idUser = @userId
      {COUNTER_CONDITION}
      {WORKFLOW_CONDITION}
      {CASE_DEPENDANT_CONDITION}
      {DIMENSION_CONDITION}
      GROUP BY co.idCounter, co.counterDisplayName, wi.idcase
    )
   UNION ALL
   (
      SELECT co.idCounter, co.counterDisplayName, count(*) instances, wi.idcase idcase
      FROM WORKITEM wi
      INNER JOIN WFCASECL c on wi.idCase = c.idCase 
      INNER JOIN TASK t ON wi.idTask = t.idTask
      INNER JOIN GRCOUNTER co ON t.idTask = co.idTask
      {DIMENSION_JOIN}
      WHERE co.idUser = @userId
      {COUNTER_CONDITION}
      {WORKFLOW_CONDITION}
      {CASE_DEPENDANT_CONDITION}
      {DIMENSION_CONDITION}
      GROUP BY co.idCounter, co.counterDisplayName, wi.idcase
    ) UNION ALL 
    (
      SELECT co.idCounter, co.counterDisplayName, count(*) instances, wi.idcase idcase
      FROM WORKITEMCL wi
      INNER JOIN WFCASE c on wi.idCase = c.idCase 
      INNER JOIN TASK t ON wi.idTask = t.idTask
      INNER JOIN GRCOUNTER co ON t.idTask = co.idTask
      {DIMENSION_JOIN}
      WHERE co.idUser = @userId
      {COUNTER_CONDITION}
      {WORKFLOW_CONDITION}
      {CASE_DEPENDANT_CONDITION}
      {DIMENSION_CONDITION}
      GROUP BY co.idCounter, co.counterDisplayName, wi.idcase
    ) UNION ALL 
    (
      SELECT co.idCounter, co.counterDisplayName, count(*) instances, wi.idcase idcase
      FROM WORKITEMCL wi
      INNER JOIN WFCASECL c on wi.idCase = c.idCase 
      INNER JOIN TASK t ON wi.idTask = t.idTask
      INNER JOIN GRCOUNTER co ON t.idTask = co.idTask
      {DIMENSION_JOIN}
      WHERE co.idUser = @userId
      {COUNTER_CONDITION}
      {WORKFLOW_CONDITION}
      {CASE_DEPENDANT_CONDITION}
      {DIMENSION_CONDITION}
      GROUP BY co.idCounter, co.counterDisplayName, wi.idcase
    ) ) SUBQUERY 
    GROUP BY idCounter, counterDisplayName ";

        public CounterSummaryTable(IDatabaseFacadeHelperFactory factory,
                                   ILocalizationManager manager,
                                   IAuthorizationManager authManager,
                                   IFilterDimensionManager dimensionSolver,
                                   IDetailListFactory detailListFactory,
                                   IConfigurationService configurationService,
                                   ICustomizedColumnService customizedColumnService,
                                   ICountCaseFactory countCaseFactory)
            : base(factory, manager, authManager, dimensionSolver, detailListFactory, customizedColumnService)
        {
            _countCaseFactory = countCaseFactory;
        }

        protected override QuerySentence GetQuery(IQueryParams parameters, IDatabaseHelper helper, ICredential credential)
        {
            var filters = (FilterParameter)parameters;

            var paramQuery = query;
            // Passed to ApplyFilters; it stays "process" unless a sensor that is not case based
            // switches it to "taskClosed".
            var sensor = "process";

            if (filters.ReportFilters.Sensor != null)
            {
                // A sensor without an Id means all counters; otherwise the Id is concatenated into
                // the SQL as an extra condition on co.idCounter.
                paramQuery = filters.ReportFilters.Sensor.Id == null
                    ? paramQuery.Replace("{COUNTER_CONDITION}", string.Empty)
                    : paramQuery.Replace("{COUNTER_CONDITION}", " AND co.idCounter = " + filters.ReportFilters.Sensor.Id);

                _isCaseBased = filters.ReportFilters.Sensor.CaseBased;
                if (filters.ReportFilters.Sensor.CaseBased)
                {
                    // Case-based sensors filter by case creation date and need the case total for
                    // percentages, so the open and closed case counts are fetched here with the
                    // same parameters and credential.
                    paramQuery = paramQuery.Replace("{CASE_DEPENDANT_CONDITION}", " AND c.casCreationDate >= @dateFrom " +
                                                                                  " AND c.casCreationDate <= @dateTo ");
                    sensor = "process";
                    var closedCases = (CountCasesModel)_countCaseFactory.GetInstance("closed.cases.count").GetData(parameters, credential);
                    var openCases = (CountCasesModel)_countCaseFactory.GetInstance("open.cases.count").GetData(parameters, credential);
                    _totalCases = closedCases.Cases + openCases.Cases;
                }
                else
                {
                    // Sensors that are not case based filter by the work item's entry date
                    // instead.
                    paramQuery = paramQuery.Replace("{CASE_DEPENDANT_CONDITION}", " AND wi.wiEntryDate >= @dateFrom " +
                                                                                  " AND wi.wiEntryDate <= @dateTo ");
                    sensor = "taskClosed";
                }
            }
            else
            {
                // No sensor behaves like a sensor that is not case based and covers all counters,
                // but the sensor string passed on stays "process".
                _isCaseBased = false;
                paramQuery = paramQuery.Replace("{COUNTER_CONDITION}", string.Empty)
                                       .Replace("{CASE_DEPENDANT_CONDITION}", " AND wi.wiEntryDate >= @dateFrom " +
                                                                              " AND wi.wiEntryDate <= @dateTo ");
            }

            // Without a process every workflow is included; with one, its Id is concatenated as a
            // t.idWorkflow condition.
            paramQuery = filters.ReportFilters.Process == null
                                 ? paramQuery.Replace("{WORKFLOW_CONDITION}", string.Empty)
                                 : paramQuery.Replace("{WORKFLOW_CONDITION}", " AND t.idWorkflow = " + filters.ReportFilters.Process.Id);
            paramQuery = ApplyFilters(filters, paramQuery, sensor, true);

            var sentence = new QuerySentence(paramQuery);

            var dateFromTime = Convert.ToDateTime(filters.ReportFilters.Time.DateFrom, CultureInfo.InvariantCulture);
            sentence.Params.Add(new QueryParam("@dateFrom", EDataType.DateTime, 8, dateFromTime));
            // One day is added so that the inclusive upper bound covers the whole last selected
            // day: a DateTo at midnight becomes the next midnight.
            var dateToTime = Convert.ToDateTime(filters.ReportFilters.Time.DateTo, CultureInfo.InvariantCulture).AddDays(1);
            sentence.Params.Add(new QueryParam("@dateTo", EDataType.DateTime, 8, dateToTime));
            // Bound to co.idUser in every branch, so only counters whose idUser matches the
            // calling user are summed.
            sentence.Params.Add(new QueryParam("@userId", EDataType.Int, 4, credential.UserId));

            return sentence;
        }

        /// <summary>
        /// Maps each result row to a CounterItem; the cases column is read only for case-based
        /// sensors.
        /// </summary>
        protected override IModel BuildModel(DataTable data)
        {
            var model = new CounterSummaryModel();

            foreach (DataRow row in data.Rows)
            {
                var item = new CounterItem();
                item.Id = Convert.ToInt32(row["id"], CultureInfo.InvariantCulture);
                item.Name = row["counter"].ToString();
                item.Instances = Convert.ToInt32(row["instances"], CultureInfo.InvariantCulture);
                if (_isCaseBased)
                {
                    item.Cases = Convert.ToInt32(row["cases"], CultureInfo.InvariantCulture);
                    // Share of all cases in the period, rounded to two decimals with a percent
                    // sign appended; for example, 25 of 200 total cases gives 12.5%. With a total
                    // of zero, the double division yields infinity or NaN instead of throwing.
                    item.Percentage = Math.Round(Convert.ToDouble(row["cases"], CultureInfo.InvariantCulture) / _totalCases * 100, 2) + "%";
                }
                model.Items.Add(item);
            }
            if (_isCaseBased)
            {
                model.TotalCases = Math.Round(_totalCases, 0);
            }
            return model;
        }

        protected override DataSet GetDetailsQuery(IQueryParams parameters, IDatabaseHelper helper, ICredential credential)
        {
            var filters = (FilterParameter)parameters;
            var builtQuery = new QuerySentence(BuildQueryForDetailList(filters));
            builtQuery.Params.Add(new QueryParam("@counterId", EDataType.Int, 4, filters.ReportFilters.Sensor.Id));

            var dateFromTime = Convert.ToDateTime(filters.ReportFilters.Time.DateFrom, CultureInfo.InvariantCulture);
            builtQuery.Params.Add(new QueryParam("@dateFrom", EDataType.DateTime, 8, dateFromTime));
            var dateToTime = Convert.ToDateTime(filters.ReportFilters.Time.DateTo, CultureInfo.InvariantCulture).AddDays(1);
            builtQuery.Params.Add(new QueryParam("@dateTo", EDataType.DateTime, 8, dateToTime));

            var resTable = GetData(builtQuery, "CASETABLE");
            var result = new DataSet
            {
                Locale = CultureInfo.InvariantCulture
            };
            // Copy gives a table with no owning DataSet, so it can be added here whatever GetData
            // did with the original.
            result.Tables.Add(resTable.Copy());
            
            this.CustomizedColumnService.ConfigureResultList(result, true, filters.ReportFilters.Process.Id, Defs.EInstanceType.Case, filters.ReportFilters.DetailList.ReportName, credential);
            return result;
        }

        /// <summary>
        /// Fills the detail-list template. Four UNION branches pair the open or closed case view
        /// with the open or closed work item source, and UNION drops cases found by more than one
        /// branch. The outer SELECT sorts by radNumber, so the selected columns must include it, as
        /// the default header does.
        /// </summary>
        protected string BuildQueryForDetailList(FilterParameter filters)
        {
            string query = @"select * from ( SELECT DISTINCT(c.idCase) id, {CUSTOMIZED_COLUMNS}
  FROM VWBA_WFE_WFCASE c
  {DIMENSION_JOIN}
  {CUSTOMIZED_COLUMNS_JOIN}
  INNER JOIN WORKITEM wi on wi.idCase = c.idCase
  INNER JOIN TASK t on t.idTask = wi.idTask
  INNER JOIN GRCounter co on co.idTask = t.idTask
  WHERE co.idCounter = @counterId
  {DATE_CONDITION}
  {DIMENSION_CONDITION}
  UNION
  SELECT DISTINCT(c.idCase) id, {CUSTOMIZED_COLUMNS}
  FROM VWBA_WFE_WFCASE c
  {DIMENSION_JOIN}
  {CUSTOMIZED_COLUMNS_JOIN}
  INNER JOIN WORKITEMCL wi on wi.idCase = c.idCase
  INNER JOIN TASK t on t.idTask = wi.idTask
  INNER JOIN GRCounter co on co.idTask = t.idTask
  WHERE co.idCounter = @counterId
  {DATE_CONDITION}
  {DIMENSION_CONDITION}
  UNION
  SELECT DISTINCT(c.idCase) id, {CUSTOMIZED_COLUMNS}
  FROM VWBA_WFE_WFCASECL c
  {DIMENSION_JOIN}
  {CUSTOMIZED_COLUMNS_JOIN}
  INNER JOIN WORKITEM wi on wi.idCase = c.idCase
  INNER JOIN TASK t on t.idTask = wi.idTask
  INNER JOIN GRCounter co on co.idTask = t.idTask
  WHERE co.idCounter = @counterId
  {DATE_CONDITION}
  {DIMENSION_CONDITION}
  UNION
  SELECT DISTINCT(c.idCase) id, {CUSTOMIZED_COLUMNS}
  FROM VWBA_WFE_WFCASECL c
  {DIMENSION_JOIN}
  {CUSTOMIZED_COLUMNS_JOIN_CL}
  INNER JOIN VWBA_WFE_WORKITEMCL wi on wi.idCase = c.idCase
  INNER JOIN TASK t on t.idTask = wi.idTask
  INNER JOIN GRCounter co on co.idTask = t.idTask
  WHERE co.idCounter = @counterId
  {DATE_CONDITION}
  {DIMENSION_CONDITION}
  ) s order by radNumber";

            var selection = this.CustomizedColumnService.GetCaseListSelectFields(true, filters.ReportFilters.Process.Id, filters.ReportFilters.DetailList.ReportName);
            // If there are no customized columns yet, we must display the cases header
            selection = string.IsNullOrEmpty(selection.Trim()) ? "c.idWorkflow, c.idCaseState, c.caseClosed, radNumber, wfclsdisplayname, casCreationdate, casSolutionDate " : selection;
            // Matches the summary query: case-based sensors filter by case creation date, the
            // others by work item entry date.
            var dateCondition = filters.ReportFilters.Sensor.CaseBased
                                    ? @"  AND c.casCreationDate >= @dateFrom 
                                          AND c.casCreationDate <= @dateTo "
                                    : @"  AND wi.wiEntryDate >= @dateFrom 
                                          AND wi.wiEntryDate <= @dateTo ";
            
            // Filters are applied with the fixed "process" sensor string here, whereas GetQuery
            // passes "taskClosed" for sensors that are not case based.
            query = ApplyFilters(filters, query, "process", true);
            query = query.Replace("{CUSTOMIZED_COLUMNS}", selection);
            var joinStr = this.CustomizedColumnService.GetCaseListCustomizedColumnJoins(filters.ReportFilters.Process.Id,
                                                                                        CasesType.OpenOnly,
                                                                                        true,
                                                                                        true);
            var joinStrOpenCl = this.CustomizedColumnService.GetCaseListCustomizedColumnJoins(filters.ReportFilters.Process.Id, 
                                                                                   CasesType.ClosedOnly,
                                                                                   true,
                                                                                    true);

            query = query.Replace("{CUSTOMIZED_COLUMNS_JOIN}", joinStr);
            // Only the fourth branch gets the closed-only joins, with PVApp joins rewritten to
            // PVCLApp; the other three branches use the open-only joins.
            query = query.Replace("{CUSTOMIZED_COLUMNS_JOIN_CL}", joinStrOpenCl.Replace("INNER JOIN PVApp", "INNER JOIN PVCLApp"));
            query = query.Replace("{DATE_CONDITION}", dateCondition);
            return query;
        }
    }

    /// <summary>
    /// Serializes as result plus message; the message is left out of the JSON when it is null.
    /// </summary>
    internal class SensorResponse : IModel
    {
        [Newtonsoft.Json.JsonProperty(PropertyName = "result")]
        public bool Result { get; set; }

        [Newtonsoft.Json.JsonProperty(PropertyName = "message", DefaultValueHandling = Newtonsoft.Json.DefaultValueHandling.Ignore, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Message { get; set; }
    }
}
