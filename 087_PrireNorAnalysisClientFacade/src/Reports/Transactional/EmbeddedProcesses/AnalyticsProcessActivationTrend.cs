/*
 * Counts cases created in a date range that have work items on an embedded process's task, grouped
 * by day, month or year. GetEmbeddedProcessesInfo picks the scale from the length of the range and
 * records the start day and month. It then fills the dimension filters and date-part expressions
 * into Query and runs it with the date and task parameters. Each row becomes a trend point, and
 * any date part the scale leaves out is taken from the start date. The scale and base date live in
 * fields that the row mapping reads, so they must be set first.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Data;
using Prirenor.DA;
using Prirenor.DA.Defs;

namespace PrireNor.Analysis.ClientFacade.Reports.Transactional.EmbeddedProcesses
{
    internal class AnalyticsProcessActivationTrend : EmbeddedProcessBase, IEmbeddedProcessSolver
    {
        /// <summary>
        /// Scale of the current request: DAY, MONTH or YEAR. It is also the alias of the first
        /// result column, so at DAY scale the row mapping reads the day back by this name.
        /// </summary>
        private string _typeOfMeasure;
        /// <summary>
        /// _baseMonth and _baseDay hold the start date's month and day, used for points whose scale
        /// leaves that part out.
        /// </summary>
        private int _baseMonth;
        private int _baseDay;
        private readonly ICaseIdentifierService _caseIdentifierService;
        #region Queries

        /// <summary>
        /// Activations are gathered from the open case and work-item tables and from their CL
        /// counterparts in three UNION ALL branches. {0} to {3} are later filled by string.Format,
        /// so literal braces cannot be added to this text.
        /// </summary>
        internal const string Query =
            "  SELECT" +
            "       {0} AS {1}," +
            "       {2} AS activationYear," +
            "       {3} AS activationMonth," +
            "       COUNT(*) AS activations" +
            "  FROM" +
            "   (" +
            "      SELECT cascreationdate" +
            "       FROM (" +
            "        SELECT wfc.*" +
            "        FROM WFCASE wfc" +
            "        INNER JOIN WORKITEM wi on wfc.idcase = wi.idCase" +
            "        WHERE wi.idTask = @taskId" +
            "         ) c" +
            "       {DIMENSION_JOIN} " +
            "       WHERE 1=1" +
            "       {DIMENSION_CONDITION}" +
            "       AND cascreationDate >= @dateFrom" +
            "       AND cascreationDate <= @dateTo" +
            "       UNION ALL" +
            "       SELECT cascreationdate" +
            "       FROM (" +
            "       SELECT wfc.*" +
            "        FROM WFCASE wfc" +
            "        INNER JOIN WORKITEMCL wi on wfc.idcase = wi.idCase" +
            "        WHERE wi.idTask = @taskId" +
            "         ) c" +
            "       {DIMENSION_JOIN}" +
            "        WHERE  1=1" +
            "       {DIMENSION_CONDITION}" +
            "       AND cascreationDate >= @dateFrom" +
            "       AND cascreationDate <= @dateTo" +
            "       UNION ALL" +
            "       SELECT cascreationdate" +
            "       FROM (" +
            "       SELECT wfc.*" +
            "        FROM WFCASECL wfc" +
            "        INNER JOIN WORKITEMCL wi on wfc.idcase = wi.idCase" +
            "        WHERE wi.idTask = @taskId" +
            "        ) c" +
            "       {DIMENSION_JOIN}" +
            "        WHERE  1=1" +
            "       {DIMENSION_CONDITION}" +
            "        AND cascreationDate >= @dateFrom" +
            "       AND cascreationDate <= @dateTo" +
            "   ) c" +
            "  GROUP BY {0}, {2}, {3} ";
        #endregion

        public AnalyticsProcessActivationTrend(IFilterDimensionManager dimensionSolver,
            IConfigurationService configurationService, ICaseIdentifierService caseIdentifierService) 
            : base(dimensionSolver, configurationService)
        {
            _caseIdentifierService = caseIdentifierService;
        }

        #region IEmbeddedProcessSolver Members

        /// <summary>
        /// Uses the whole number of days between the dates. Up to 32 days gives DAY, 33 to 366
        /// gives MONTH, and more than 366 gives YEAR. A 40-day range is shown per month and a
        /// 400-day range per year. A reversed range has a negative count and gives DAY.
        /// </summary>
        private string GetTimeUnits(DateTime dateFrom, DateTime dateTo)
        {
            var timeSpan = dateTo.Subtract(dateFrom);
            if (timeSpan.Days <= 32)
            {
                return "DAY";
            }
            return timeSpan.Days > 366 ? "YEAR" : "MONTH";
        }

        private void SetBaseDate(DateTime dateFrom)
        {
            _baseDay = dateFrom.Day;
            _baseMonth = dateFrom.Month;
        }

        public IModel GetEmbeddedProcessesInfo(IQueryParams parameters, IDatabaseHelper helper, PrireNor.Defs.ICredential credential)
        {
            var filterParameter = (FilterParameter)parameters;
            // The filter dates are parsed with the invariant culture, so their text must not
            // depend on the user's locale.
            var definitiveDateTo =
                (Convert.ToDateTime(filterParameter.ReportFilters.Time.DateTo, CultureInfo.InvariantCulture));

            var definitiveDateFrom =
                (Convert.ToDateTime(filterParameter.ReportFilters.Time.DateFrom, CultureInfo.InvariantCulture));

            // Both calls must run before the row mapping below, which reads the fields they set.
            _typeOfMeasure = GetTimeUnits(definitiveDateFrom, definitiveDateTo);
            SetBaseDate(definitiveDateFrom);
            var embeddedProcess = _caseIdentifierService.GetEmbeddedProcess(credential, filterParameter.ReportFilters.Process);

            // ApplyFilters must leave no braces other than {0} to {3}, since string.Format below
            // throws FormatException on any other placeholder.
            var query = ApplyFilters(filterParameter, Query, "process", true);

            // {0} is the date part for the scale, aliased by the scale name in {1}. {2} is the
            // year. {3} is the month, or the year again at YEAR scale. At MONTH scale, for
            // example, the columns are MONTH, activationYear, activationMonth and activations.
            query = string.Format(
                        CultureInfo.InvariantCulture, 
                        query, 
                        helper.GetDatePartClause("casCreationDate", _typeOfMeasure), 
                        _typeOfMeasure,
                        helper.GetDatePartClause("casCreationDate", "YEAR"),
                        helper.GetDatePartClause("casCreationDate",
                            _typeOfMeasure.Equals("YEAR", StringComparison.InvariantCultureIgnoreCase) ? "YEAR" : "MONTH"));

            // @dateTo is sent as one day past the filter's end date, so cases created during that
            // last day stay inside the range.
            var newDateTo = definitiveDateTo.AddDays(1.0);

            var result = new ActivationTrendModel();
            using (var dataProvider = ConfigurationService.GetDataProvider())
            {
                dataProvider.AddParameter("@dateFrom", EDataType.DateTime, 8, definitiveDateFrom);
                dataProvider.AddParameter("@dateTo", EDataType.DateTime, 8, newDateTo);
                dataProvider.AddParameter("@taskId", EDataType.Int, 4, embeddedProcess.TaskId);

                var table = dataProvider.RunQuery(query, "DATA").Tables["DATA"];

                result.Scale = _typeOfMeasure;
                // The day comes from the scale column only at DAY scale. The month comes from
                // activationMonth unless the scale is YEAR. The year always comes from
                // activationYear. At MONTH scale with a range starting on the 15th, every point is
                // dated the 15th of its month.
                result.Rows = table.Rows.Cast<DataRow>().Select(row =>
                    new TrendModelItem
                    {
                        Activations = Convert.ToInt32(row["activations"], CultureInfo.InvariantCulture),
                        Date = new DateModel
                        {
                            Day = _typeOfMeasure.Equals("DAY", StringComparison.InvariantCultureIgnoreCase)
                            ? Convert.ToInt32(row[_typeOfMeasure], CultureInfo.InvariantCulture)
                            : _baseDay,

                            Month = !_typeOfMeasure.Equals("YEAR", StringComparison.InvariantCultureIgnoreCase)
                            ? Convert.ToInt32(row["activationMonth"], CultureInfo.InvariantCulture)
                            : _baseMonth,

                            Year = Convert.ToInt32(row["activationYear"], CultureInfo.InvariantCulture)
                        }
                    }).ToList();
            }

            return result;
        }
        /// <summary>
        /// This report has no detail list, so callers always get NotSupportedException.
        /// </summary>
        public DataSet GetEmbeddedDetailList(IQueryParams parameters, IDatabaseHelper helper, PrireNor.Defs.ICredential credential)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
