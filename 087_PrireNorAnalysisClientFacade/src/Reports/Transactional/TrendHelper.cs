/*
 * Groups dates into consecutive day, month or year buckets spanning a range and counts the dates
 * that fall in each bucket. When durations are given, it also averages them per bucket. Build
 * first chooses the bucket size from the length of the range. It then creates the empty buckets,
 * fills them, and returns the list, which is kept in a field. The second constructor widens the
 * range so that every supplied date fits.
 */
using System;
using System.Collections.Generic;

namespace PrireNor.Analysis.ClientFacade.Reports.Transactional
{
    internal class TrendHelper
    {
        private enum DateRange
        {
            Days,
            Months,
            Years
        }

        private readonly DateTime _dateFrom;
        private readonly DateTime _dateTo;
        /// <summary>
        /// Both _dateRange and _dateCountList are set by Build, and GetDateRange does not touch
        /// them. Before Build has run with non-null dates, the list is null.
        /// </summary>
        private DateRange _dateRange;
        private List<DateCountModel> _dateCountList;

        public TrendHelper(DateTime dateFrom, DateTime dateTo)
        {
            _dateFrom = dateFrom;
            _dateTo = dateTo;
        }

        /// <summary>
        /// An earlier date moves the start back to that date. A later date moves the end to one day
        /// after it, so the last date's bucket is also created.
        /// </summary>
        public TrendHelper(DateTime dateFrom, DateTime dateTo, IEnumerable<DateTime> dates)
        {
            _dateFrom = dateFrom;
            _dateTo = dateTo;

            foreach (var date in dates)
            {
                if (date.CompareTo(_dateFrom) < 0) _dateFrom = date;
                if (date.CompareTo(_dateTo) > 0) _dateTo = date.AddDays(1);
            }
        }

        public List<DateCountModel> Build(List<DateTime> dates)
        {
            return Build(dates, null);
        }

        /// <summary>
        /// A null dates list skips all work and returns whatever list a previous Build left, which
        /// is null on a fresh instance. When durations are supplied, they must have at least as
        /// many entries as dates and line up with them by index.
        /// </summary>
        public List<DateCountModel> Build(List<DateTime> dates, List<int> durations)
        {
            if (dates != null)
            {
                var range = FindDateRange(_dateFrom, _dateTo);
                BuildDateCountList(_dateFrom, range);
                PopulateDateCountList(dates, durations);
            }

            return _dateCountList;
        }

        /// <summary>
        /// Uses the same thresholds as FindDateRange but only names the bucket size, without
        /// changing any state.
        /// </summary>
        public string GetDateRange(DateTime dateFrom, DateTime dateTo)
        {
            var totalDays = dateTo.Subtract(dateFrom);

            string dateRange;
            if (totalDays.Days <= 32)
                dateRange = "Days";
            else if (totalDays.Days <= 366)
                dateRange = "Months";
            else
                dateRange = "Years";
            return dateRange;
        }

        /// <summary>
        /// Up to 32 days gives one bucket per day. For example, a 30-day span gives 31 buckets. Up
        /// to 366 days uses months, and anything longer uses calendar years.
        /// </summary>
        private int FindDateRange(DateTime dateFrom, DateTime dateTo)
        {
            int range;
            var totalDays = dateTo.Subtract(dateFrom);

            if (totalDays.Days <= 32)
            {
                _dateRange = DateRange.Days;
                range = totalDays.Days + 1;
            }
            else if (totalDays.Days <= 366)
            {
                _dateRange = DateRange.Months;
                // A month count estimate with two buckets of margin. For example, a 100-day span
                // gives 100 / 30 + 2 = 5 monthly buckets.
                range = totalDays.Days / 30 + 2;
            }
            else
            {
                _dateRange = DateRange.Years;
                // Counts calendar years inclusively. For example, a span that starts in one year
                // and ends two years later gives 3 buckets.
                range = dateTo.Year - dateFrom.Year + 1;
            }
            return range;
        }

        /// <summary>
        /// The first bucket starts at the start date truncated to its day, month or year. Each
        /// later bucket advances by one unit, so `range` buckets are created in total.
        /// </summary>
        private void BuildDateCountList(DateTime dateFrom, int range)
        {
            DateTime date;
            switch (_dateRange)
            {
                case DateRange.Days:
                    date = new DateTime(dateFrom.Year, dateFrom.Month, dateFrom.Day, 0, 0, 0);
                    break;
                case DateRange.Months:
                    date = new DateTime(dateFrom.Year, dateFrom.Month, 1, 0, 0, 0);
                    break;
                case DateRange.Years:
                    date = new DateTime(dateFrom.Year, 1, 1, 0, 0, 0);
                    break;
                default:
                    date = new DateTime(dateFrom.Year, 1, 1, 0, 0, 0);
                    break;
            }

            _dateCountList = new List<DateCountModel> { new DateCountModel(date, 0) };

            for (var i = 0; i < range - 1; i++)
            {
                switch (_dateRange)
                {
                    case DateRange.Days:
                        date = date.AddDays(1);
                        break;
                    case DateRange.Months:
                        date = date.AddMonths(1);
                        break;
                    case DateRange.Years:
                        date = date.AddYears(1);
                        break;
                    default:
                        date = date.AddYears(1);
                        break;
                }
                _dateCountList.Add(new DateCountModel(date, 0));
            }
        }

        /// <summary>
        /// Each date goes into the first bucket whose half-open interval [start, start + one unit)
        /// contains it. Dates outside every bucket are not counted.
        /// </summary>
        private void PopulateDateCountList(List<DateTime> dates, List<int> durations)
        {
            for (var i = 0; i < dates.Count; i++)
            {
                var date = dates[i];

                foreach (var dateCount in _dateCountList)
                {
                    DateTime dateToCompare = dateCount.Date;

                    switch (_dateRange)
                    {
                        case DateRange.Days:
                            dateToCompare = dateToCompare.AddDays(1);
                            break;
                        case DateRange.Months:
                            dateToCompare = dateToCompare.AddMonths(1);
                            break;
                        case DateRange.Years:
                            dateToCompare = dateToCompare.AddYears(1);
                            break;
                        default:
                            dateToCompare = dateToCompare.AddYears(1);
                            break;
                    }

                    if (date >= dateCount.Date && date < dateToCompare)
                    {
                        dateCount.Count = dateCount.Count + 1;

                        // Without durations only the count changes. With durations, the duration
                        // at the same index is added to that bucket's total.
                        if (durations == null) 
                            break;

                        dateCount.TotalDuration = dateCount.TotalDuration + durations[i];
                        break;
                    }
                }
            }

            // This pass turns each bucket's summed duration into its average by dividing by its
            // count. Empty buckets are set to 0 so no division by zero occurs.
            if (durations != null)
            {
                foreach (var dateCount in _dateCountList)
                {
                    dateCount.TotalDuration = dateCount.Count == 0 ? 0 : (dateCount.TotalDuration / dateCount.Count);
                }
            }
        }
    }
}
