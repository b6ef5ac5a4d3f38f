/*
 * Counts the cases of one process created in a date range and groups them by day, month or year
 * for a trend chart. GetQuery picks the grouping unit from the length of the range and stores it,
 * together with a base day, month and year, in instance fields. It then fills the SQL template and
 * binds the parameters. BuildModel reads those same fields to turn each result row into a full
 * date, so it only gives meaningful dates after GetQuery has run on the same instance. Creation
 * dates come from both WFCASE and WFCASECL, joined with UNION ALL.
 */
using System;
using System.Data;
using System.Globalization;
using System.Linq;
using Prirenor.Injection.Factories;
using Prirenor.DA.Defs;
using Prirenor.DataServices;
using PrireNor.Defs;
using PrireNor.Interfaces;

namespace PrireNor.Analysis.ClientFacade.Reports.Transactional
{
    /// <summary>
    /// Represents the activations of a process in a given date range, grouped by day, month or year
    /// </summary>
    internal class ActivationTrend : QueryResolverBase, IQueryResolver
    {
        /// <summary>
        /// Holds "DAY", "MONTH" or "YEAR". The same text is the date-part name, the SQL column
        /// alias and the column name that BuildModel reads.
        /// </summary>
        private string _typeOfMeasure;
        /// <summary>
        /// {0} is the date-part expression and {1} its alias. {2}/{3} add the month column to the
        /// SELECT and GROUP BY lists, and {4}/{5} do the same for the year column. The named tokens
        /// must be replaced by ApplyFilters before string.Format sees the text.
        /// </summary>
        internal const string query = "  SELECT       {0} AS {1},       {2}       {4}       COUNT(*) AS activations  FROM   (      SELECT cascreationdate       FROM   WFCASE c       {DIMENSION_JOIN}        WHERE  idWorkflow = @processId       {DIMENSION_CONDITION}       AND cascreationDate >= @dateFrom       AND cascreationDate <= @dateTo       UNION ALL       SELECT cascreationdate       FROM   WFCASECL c       {DIMENSION_JOIN}        WHERE  idWorkflow = @processId       {DIMENSION_CONDITION}        AND cascreationDate >= @dateFrom       AND cascreationDate <= @dateTo   ) c  GROUP BY {0} {3} {5}";
        /// <summary>
        /// These are set only by GetTimeUnits, when a day or month grouping spans a coarser
        /// boundary. Without them, rows from different months or years with the same day number
        /// would merge.
        /// </summary>
        private bool _includeNextMeasureMonth;
        private bool _includeNextMeasureYear;
        private string _nextMeaseureMonth = string.Empty;
        private string _nextMeasureYear = string.Empty;
        /// <summary>
        /// These supply the date parts that the query does not return, so every TrendModelItem
        /// still gets a complete day, month and year.
        /// </summary>
        private int _baseYear;
        private int _baseMonth;
        private int _baseDay;

        #region Constructors

        public ActivationTrend(IDatabaseFacadeHelperFactory factory, ILocalizationManager manager, IAuthorizationManager authManager, IFilterDimensionManager dimensionSolver, IDetailListFactory detailListFactory, IConfigurationService configurationService, ICustomizedColumnService customizedColumnService)
            : base(factory, manager, authManager, dimensionSolver, detailListFactory, customizedColumnService)
        {
        }
        #endregion

        /// <summary>
        /// Chooses the unit from whole days between the bounds. 0 to 30 days gives DAY, exactly 365
        /// or 366 gives YEAR, and anything else gives MONTH. For example, a 16-day range from the
        /// 20th of one month to the 5th of the next gives DAY and also turns on the month column.
        /// </summary>
        private string GetTimeUnits(DateTime dateFrom, DateTime dateTo)
        {
            var range = dateTo.Subtract(dateFrom);
            if (range.Days < 31)
            {
                if (dateFrom.Month != dateTo.Month)
                {
                    _includeNextMeasureMonth = true;
                    _nextMeaseureMonth = "MONTH";
                }

                if (dateFrom.Year != dateTo.Year)
                {
                    _includeNextMeasureYear = true;
                    _nextMeasureYear = "YEAR";
                }

                return "DAY";
            }

            // A span of exactly one year is grouped by year alone, and no extra month or year
            // column is added.
            if (range.Days == 365 || range.Days == 366)
            {
                return "YEAR";
            }

            // A MONTH grouping can only gain a year column. A MONTH value on its own would merge
            // the same month from two different years.
            if (dateFrom.Year != dateTo.Year)
            {
                _includeNextMeasureYear = true;
                _nextMeasureYear = "YEAR";
            }

            return "MONTH";
        }

        /// <summary>
        /// Month and year groupings report day 1, and a year grouping also reports month 1. This
        /// reads _typeOfMeasure, so GetTimeUnits must run first.
        /// </summary>
        private void SetBaseDate(DateTime dateFrom)
        {
            if (_typeOfMeasure == "MONTH" || _typeOfMeasure == "YEAR") _baseDay = 1;
            else _baseDay = dateFrom.Day;
            _baseMonth = _typeOfMeasure == "YEAR" ? _baseMonth = 1 : dateFrom.Month;
            _baseYear = dateFrom.Year;
        }

        protected override QuerySentence GetQuery(IQueryParams parameters, IDatabaseHelper helper, ICredential credential)
        {
            var filter = (FilterParameter) parameters;

            var dateTo = Convert.ToDateTime(filter.ReportFilters.Time.DateTo, CultureInfo.InvariantCulture);
            var dateFrom = Convert.ToDateTime(filter.ReportFilters.Time.DateFrom, CultureInfo.InvariantCulture);

            // These must run before the string.Format below and before BuildModel, because both
            // read the fields set here.
            _typeOfMeasure = GetTimeUnits(dateFrom, dateTo);
            SetBaseDate(dateFrom);

            var conditionString = ApplyFilters(filter, query, "process", true);

            // Example for a DAY grouping that crosses a month boundary: {2} becomes the month
            // expression "AS MONTH," and {3} becomes ", " plus that expression. When a flag is
            // off, both slots are empty strings.
            conditionString = string.Format(CultureInfo.InvariantCulture, conditionString,
                helper.GetDatePartClause("casCreationDate", _typeOfMeasure),
                _typeOfMeasure,
                _includeNextMeasureMonth ? helper.GetDatePartClause("casCreationDate", _nextMeaseureMonth) + " AS " + _nextMeaseureMonth + "," : "",
                _includeNextMeasureMonth ? ", " + helper.GetDatePartClause("casCreationDate", _nextMeaseureMonth) : "",
                _includeNextMeasureYear ? helper.GetDatePartClause("casCreationDate", _nextMeasureYear) + " AS " + _nextMeasureYear + "," : "",
                _includeNextMeasureYear ? ", " + helper.GetDatePartClause("casCreationDate", _nextMeasureYear) : "");

            var qSentence = new QuerySentence(conditionString)
            {
                Params =
                {
                    new QueryParam("@processId", EDataType.Int, 4, filter.ReportFilters.Process.Id), 
                    new QueryParam("@dateFrom", EDataType.DateTime, 8, dateFrom)
                }
            };

            // The upper bound moves one day forward, so cases created during the last selected day
            // still pass the <= comparison.
            dateTo = dateTo.AddDays(1);
            qSentence.Params.Add(new QueryParam("@dateTo", EDataType.DateTime, 8, dateTo));

            return qSentence;
        }

        /// <summary>
        /// Each field falls back in order: first the grouped column, then the extra month or year
        /// column if one was added, then the base value. For example, a MONTH grouping over 400
        /// days reads MONTH and YEAR from the row and uses day 1.
        /// </summary>
        protected override IModel BuildModel(DataTable data)
        {
            return new ActivationTrendModel
            {
                Scale = _typeOfMeasure,
                Rows = data.Rows.Cast<DataRow>().Select(row => new TrendModelItem
                {
                    Activations = Convert.ToInt32(row["activations"], CultureInfo.InvariantCulture),
                    Date =
                        new DateModel
                        {
                            Day = _typeOfMeasure.Equals("DAY", StringComparison.InvariantCultureIgnoreCase) ? Convert.ToInt32(row[_typeOfMeasure], CultureInfo.InvariantCulture) : _baseDay,
                            Month = _typeOfMeasure.Equals("MONTH", StringComparison.InvariantCultureIgnoreCase) ? Convert.ToInt32(row[_typeOfMeasure], CultureInfo.InvariantCulture) : _nextMeaseureMonth.Equals("MONTH", StringComparison.InvariantCultureIgnoreCase) ? Convert.ToInt32(row[_nextMeaseureMonth], CultureInfo.InvariantCulture) : _baseMonth,
                            Year = _typeOfMeasure.Equals("YEAR", StringComparison.InvariantCultureIgnoreCase) ? Convert.ToInt32(row[_typeOfMeasure], CultureInfo.InvariantCulture) : _nextMeasureYear.Equals("YEAR", StringComparison.InvariantCultureIgnoreCase) ? Convert.ToInt32(row[_nextMeasureYear], CultureInfo.InvariantCulture) : _baseYear
                        }
                }).ToList()
            };
        }
    }
}
