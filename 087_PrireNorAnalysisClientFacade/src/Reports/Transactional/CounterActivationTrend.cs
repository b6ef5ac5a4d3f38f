/*
 * Builds an activation trend for the current user's counters: a list of date buckets, each holding
 * how many matching work item entries fall in it. GetQuery fills the SQL template according to the
 * selected sensor, passes it through ApplyFilters and stores the filters in _filters. BuildModel
 * reads those stored filters, so it only works after GetQuery has run on the same instance.
 * BuildAllSeries widens the requested range to cover every returned entry date, picks a day, month
 * or year scale from the range's length, creates one row per bucket and increments the matching
 * row for each entry.
 */
using PrireNor.Analysis.ClientFacade.ReportsKeyFacade;
using Prirenor.DA;
using Prirenor.DA.Defs;
using PrireNor.Defs;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;

namespace PrireNor.Analysis.ClientFacade.Reports.Transactional
{
    class CounterActivationTrend : QueryResolverBase, IQueryResolver
    {
        # region Queries
        /// <summary>
        /// Four UNION ALL branches join both work item tables (WORKITEM, WORKITEMCL) with both case
        /// views (VWBA_WFE_WFCASE, VWBA_WFE_WFCASECL). UNION ALL keeps duplicates, so every
        /// matching row adds one activation. Each placeholder occurs in all four branches and
        /// string.Replace replaces every occurrence, so all branches always get the same
        /// conditions.
        /// </summary>
        internal const string query = @" SELECT wiEntryDate " +
                                      " FROM ((" +
                                      "     SELECT wi.wiEntryDate " +
                                      "     FROM WORKITEM wi" +
                                      "     INNER JOIN VWBA_WFE_WFCASE c ON wi.idCase = c.idCase " +
                                      "     INNER JOIN TASK t ON wi.idTask = t.idTask " +
                                      "     INNER JOIN GRCOUNTER co ON t.idTask = co.idTask " +
                                      "     {DIMENSION_JOIN} " +
                                      "     WHERE co.idUser = @userId " +
                                      "     {CASE_DEPENDANT_CONDITION} " +
                                      "     {DIMENSION_CONDITION} " +
                                      "     {COUNTER_CONDITION} " +
                                      "  ) UNION ALL ( " +
                                      "     SELECT wi.wiEntryDate " +
                                      "     FROM WORKITEM wi" +
                                      "     INNER JOIN VWBA_WFE_WFCASECL c ON wi.idCase = c.idCase " +
                                      "     INNER JOIN TASK t ON wi.idTask = t.idTask " +
                                      "     INNER JOIN GRCOUNTER co ON t.idTask = co.idTask " +
                                      "     {DIMENSION_JOIN} " +
                                      "     WHERE co.idUser = @userId " +
                                      "     {CASE_DEPENDANT_CONDITION} " +
                                      "     {DIMENSION_CONDITION} " +
                                      "     {COUNTER_CONDITION} " +
                                      "  ) UNION ALL ( " +
                                      "     SELECT wiEntryDate " +
                                      "     FROM WORKITEMCL wi" +
                                      "     INNER JOIN VWBA_WFE_WFCASE c ON wi.idCase = c.idCase " +
                                      "     INNER JOIN TASK t ON wi.idTask = t.idTask " +
                                      "     INNER JOIN GRCOUNTER co ON t.idTask = co.idTask " +
                                      "     {DIMENSION_JOIN} " +
                                      "     WHERE co.idUser = @userId " +
                                      "     {CASE_DEPENDANT_CONDITION} " +
                                      "     {DIMENSION_CONDITION} " +
                                      "     {COUNTER_CONDITION} " +
                                      "  ) UNION ALL ( " +
                                      "     SELECT wiEntryDate " +
                                      "     FROM WORKITEMCL wi" +
                                      "     INNER JOIN VWBA_WFE_WFCASECL c ON wi.idCase = c.idCase " +
                                      "     INNER JOIN TASK t ON wi.idTask = t.idTask " +
                                      "     INNER JOIN GRCOUNTER co ON t.idTask = co.idTask " +
                                      "     {DIMENSION_JOIN} " +
                                      "     WHERE co.idUser = @userId " +
                                      "     {CASE_DEPENDANT_CONDITION} " +
                                      "     {DIMENSION_CONDITION} " +
                                      "     {COUNTER_CONDITION} " +
                                      "    )) SUBQUERY ";
        #endregion

        /// <summary>
        /// _isCaseBased and the _base* fields are set in GetQuery. _typeOfMeasure is set there too
        /// and is computed again in BuildAllSeries from the widened range.
        /// </summary>
        private bool _isCaseBased;
        private string _typeOfMeasure;
        private int _baseDay;
        private int _baseMonth;
        private int _baseYear;
        /// <summary>
        /// Filters from the last GetQuery call, kept for BuildModel, which receives only the data
        /// table.
        /// </summary>
        private FilterParameter _filters;

        public CounterActivationTrend(IDatabaseFacadeHelperFactory factory,
            ILocalizationManager manager,
            IAuthorizationManager authManager,
            IFilterDimensionManager dimensionSolver, IDetailListFactory detailListFactory, IConfigurationService configurationService, ICustomizedColumnService customizedColumnService)
            : base(factory, manager, authManager, dimensionSolver, detailListFactory, customizedColumnService)
        {
        }

        /// <summary>
        /// Returns one DateTime per result row, in row order; an empty table gives an empty list.
        /// </summary>
        private List<DateTime> GetSeriesForActivations(DataTable data)
        {
            return data.Rows.Cast<DataRow>().Select(dr => Convert.ToDateTime(dr["wiEntryDate"], CultureInfo.InvariantCulture)).ToList();
        }

        #region Auxiliares

        /// <summary>
        /// Chooses the bucket scale from the whole days between the two dates: up to 32 days gives
        /// DAY, 33 to 366 gives MONTH and more than 366 gives YEAR. For example, 10 days is DAY and
        /// 100 days is MONTH.
        /// </summary>
        private string GetTimeUnits(string dateFrom, string dateTo)
        {
            string result;
            DateTime datetimeFrom = Convert.ToDateTime(dateFrom, CultureInfo.InvariantCulture);
            DateTime datetimeTo = Convert.ToDateTime(dateTo, CultureInfo.InvariantCulture);

            TimeSpan span = datetimeTo.Subtract(datetimeFrom);

            if (span.Days <= 32)
            {
                result = "DAY";
            }
            else
            {
                if (span.Days > 366)
                {
                    result = "YEAR";
                }
                else
                {
                    result = "MONTH";
                }
            }

            return result;
        }

        private void SetBaseDate(string dateFrom)
        {
            DateTime datetimeFrom = Convert.ToDateTime(dateFrom, CultureInfo.InvariantCulture);
            _baseDay = datetimeFrom.Day;
            _baseMonth = datetimeFrom.Month;
            _baseYear = datetimeFrom.Year;
        }

        /// <summary>
        /// Returns how many buckets BuildAllSeries creates, using the same thresholds as
        /// GetTimeUnits so that range and scale agree. DAY: days + 1, so a 10-day span gives 11
        /// rows with both ends included. MONTH: days / 30 + 2 in integer division, so 100 days
        /// gives 3 + 2 = 5 months. YEAR: the number of calendar years touched, so a span from year
        /// Y into year Y+1 gives 2.
        /// </summary>
        private int GetRange(DateTime calendarFrom, DateTime calendarTo)
        {
            int range;
            TimeSpan span = calendarTo.Subtract(calendarFrom);

            if (span.Days <= 32)
            {
                //day in days
                range = span.Days + 1;
            }
            else
            {
                if (span.Days <= 366)
                {
                    //month in days, set to 30
                    range = span.Days / 30 + 2;
                }
                else
                {
                    //We need complenet year
                    range = (1 + calendarTo.Year) - calendarFrom.Year;
                }
            }

            return range;
        }

        #endregion

        private IModel BuildAllSeries(FilterParameter filter, List<DateTime> activations)
        {
            var model = new ActivationTrendModel();
            model.Rows = new List<TrendModelItem>();
            DateTime dateFrom = Convert.ToDateTime(filter.ReportFilters.Time.DateFrom, CultureInfo.InvariantCulture);
            DateTime dateTo = Convert.ToDateTime(filter.ReportFilters.Time.DateTo, CultureInfo.InvariantCulture);

            foreach (var activation in activations)
            {
                // Widens the range so that every returned entry falls inside it. An earlier entry
                // becomes the new dateFrom, and a later entry moves dateTo to one day past that
                // entry.
                if (activation.CompareTo(dateFrom) < 0)
                {
                    dateFrom = activation;
                }
                if (activation.CompareTo(dateTo) > 0)
                {
                    dateTo = activation.AddDays(1);
                }
            }

            // Dropping the time of day makes spans count whole calendar days and lets the first
            // bucket start at midnight.
            dateFrom = dateFrom.Date;
            dateTo = dateTo.Date;

            // The scale is computed again here because the widened range can be longer than the
            // requested one and so need a coarser scale.
            _typeOfMeasure = GetTimeUnits(dateFrom.ToString(CultureInfo.InvariantCulture), dateTo.ToString(CultureInfo.InvariantCulture));

            DateTime currentDate;

            // Aligns the first bucket to the start of its unit: the day itself, the first of the
            // month, or the first of January. The default branch matches YEAR and is not reached,
            // since GetTimeUnits only returns the three handled values.
            switch (_typeOfMeasure)
            {
                case "DAY":
                    currentDate = new DateTime(dateFrom.Year, dateFrom.Month, dateFrom.Day, 0, 0, 0);
                    break;

                case "MONTH":
                    currentDate = new DateTime(dateFrom.Year, dateFrom.Month, 1, 0, 0, 0);
                    break;

                case "YEAR":
                    currentDate = new DateTime(dateFrom.Year, 1, 1, 0, 0, 0);
                    break;

                default:
                    currentDate = new DateTime(dateFrom.Year, 1, 1, 0, 0, 0);
                    break;
            }

            var item = new TrendModelItem();
            item.Date = new DateModel();
            item.Date.Year = currentDate.Year;
            item.Date.Month = currentDate.Month;
            item.Date.Day = currentDate.Day;
            model.Scale = _typeOfMeasure;

            // The first row is added before the loop, so the loop adds range - 1 more rows and the
            // list ends with exactly range rows.
            model.Rows.Add(item);

            var range = GetRange(dateFrom, dateTo);

            // Steps one unit at a time from the aligned start. AddMonths from the first of a month
            // keeps every month row on day 1, so month rows never drift.
            for (var i = 0; i < range - 1; i++)
            {
                switch (_typeOfMeasure)
                {
                    case "DAY":
                        currentDate = currentDate.AddDays(1);
                        break;

                    case "MONTH":
                        currentDate = currentDate.AddMonths(1);
                        break;

                    case "YEAR":
                        currentDate = currentDate.AddYears(1);
                        break;

                    default:
                        currentDate = currentDate.AddYears(1);
                        break;
                }
                item = new TrendModelItem();
                item.Date = new DateModel();
                item.Date.Year = currentDate.Year;
                item.Date.Month = currentDate.Month;
                item.Date.Day = currentDate.Day;
                model.Rows.Add(item);
            }

            // Each entry increments the row whose fields match at the current scale: year, month
            // and day for DAY; year and month for MONTH; year alone otherwise. Rows are unique per
            // bucket, so Find returns that single row.
            foreach (var activation in activations)
            {
                if (_typeOfMeasure == "DAY")
                {
                    model.Rows.Find(row => row.Date.Year == activation.Year && row.Date.Month == activation.Month && row.Date.Day == activation.Day).Activations++;
                }
                else
                {
                    if (_typeOfMeasure == "MONTH")
                    {
                        model.Rows.Find(row => row.Date.Year == activation.Year && row.Date.Month == activation.Month).Activations++;
                    }
                    else
                    {
                        model.Rows.Find(row => row.Date.Year == activation.Year).Activations++;
                    }
                }
            }

            return model;
        }

        protected override QuerySentence GetQuery(IQueryParams parameters, IDatabaseHelper helper, ICredential credential)
        {
            string sqlTemplate = query;

            _filters = (FilterParameter)parameters;
            _typeOfMeasure = GetTimeUnits(_filters.ReportFilters.Time.DateFrom, _filters.ReportFilters.Time.DateTo);
            this.SetBaseDate(_filters.ReportFilters.Time.DateFrom);

            // "process" is the truncate type passed to ApplyFilters unless a sensor that is not
            // case based is selected; that case uses "taskClosed".
            string truncateType = "process";

            if (_filters.ReportFilters.Sensor != null)
            {
                // A sensor without an Id leaves the counter unrestricted, so entries for all of
                // the user's counters are returned; with an Id, only that counter's entries are.
                sqlTemplate = !_filters.ReportFilters.Sensor.Id.HasValue
                     ? sqlTemplate.Replace("{COUNTER_CONDITION}", string.Empty)
                     : sqlTemplate.Replace("{COUNTER_CONDITION}", " AND co.idCounter = " + _filters.ReportFilters.Sensor.Id);

                _isCaseBased = _filters.ReportFilters.Sensor.CaseBased;

                // For a case-based sensor the date range applies to the case's creation date;
                // otherwise, and when no sensor is chosen, it applies to the work item entry date.
                if (_filters.ReportFilters.Sensor.CaseBased)
                {
                    sqlTemplate = sqlTemplate.Replace("{CASE_DEPENDANT_CONDITION}", " AND c.casCreationDate >= @dateFrom " +
                                                                                    " AND c.casCreationDate <= @dateTo ");
                    truncateType = "process";
                }
                else
                {
                    sqlTemplate = sqlTemplate.Replace("{CASE_DEPENDANT_CONDITION}", " AND wi.wiEntryDate >= @dateFrom " +
                                                                                    " AND wi.wiEntryDate <= @dateTo ");
                    truncateType = "taskClosed";
                }
            }
            else
            {
                sqlTemplate = sqlTemplate.Replace("{COUNTER_CONDITION}", string.Empty)
                                         .Replace("{CASE_DEPENDANT_CONDITION}", " AND wi.wiEntryDate >= @dateFrom " +
                                                                                " AND wi.wiEntryDate <= @dateTo ");
            }

            sqlTemplate = this.ApplyFilters(_filters, sqlTemplate, truncateType);

            var sentence = new QuerySentence(sqlTemplate)
            {
                Params =
                    {
                        new QueryParam("@dateFrom", EDataType.DateTime, 8, Convert.ToDateTime(_filters.ReportFilters.Time.DateFrom, CultureInfo.InvariantCulture)),                        
                    }
            };

            // As in the case counters, @dateTo is DateTo plus one day, so entries made on the
            // DateTo day pass the <= comparison.
            var trueDateTo = Convert.ToDateTime(_filters.ReportFilters.Time.DateTo, CultureInfo.InvariantCulture).AddDays(1);
            sentence.Params.Add(new QueryParam("@dateTo", EDataType.DateTime, 8, trueDateTo));
            // @userId restricts all four branches to counters owned by the calling user.
            sentence.Params.Add(new QueryParam("@userId", EDataType.Int, 4, credential.UserId));

            return sentence;
        }

        protected override IModel BuildModel(DataTable data)
        {
            // Relies on _filters stored by GetQuery; the date range is read from those filters,
            // not from the data.
            var serieForActivations = this.GetSeriesForActivations(data);
            return this.BuildAllSeries(_filters, serieForActivations);
        }

        protected override DataSet GetDetailsQuery(IQueryParams parameters, IDatabaseHelper helper, ICredential credential)
        {
            throw new NotImplementedException();
        }
    }

}
