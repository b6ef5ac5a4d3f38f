/*
 * Month-level solver: measures a span in 30-day months and groups DataTable rows by year and month
 * of a date column, counting rows or averaging an integer-converted column per month.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Prirenor.DataStore.DataMartServices
{
    internal class MonthSolver : ITimeRangeSolver
    {
        /// <summary>
        /// Every month counts as 30 days: 90 days gives 3.0, while a 31-day month gives about 1.03.
        /// </summary>
        public double GetTimeRangeOcurrences(DateTime dateFrom, DateTime dateTo)
        {
            return (dateTo - dateFrom).TotalDays / 30d;
        }

        /// <summary>
        /// Year is part of the key, so the same month in two years forms two groups; the labels set
        /// no Day.
        /// </summary>
        public List<GroupModel> GetGroupedDataCount(DataTable data, DateTime dateFrom, DateTime dateTo, string dateColumnName)
        {
            return data.AsEnumerable()
                .GroupBy(row => new
                {
                    Year = Convert.ToDateTime(row[dateColumnName]).Year,
                    Month = Convert.ToDateTime(row[dateColumnName]).Month
                })
                .Select(rows => new GroupModel()
                {
                    Count = rows.Count(),
                    Label = new GroupLabel
                    {
                        Year = rows.Key.Year,
                        Month = rows.Key.Month
                    }
                })
                .ToList();
        }

        /// <summary>
        /// Grouping matches the count method; target cells pass through Convert.ToInt32 before the
        /// double average, so 5 and 6 give 5.5.
        /// </summary>
        public List<GroupModel> GetGroupedDataAverage(DataTable data, DateTime dateFrom, DateTime dateTo, string columnName, string avgTargetColumn)
        {
            return data.AsEnumerable()
                .GroupBy(row => new
                {
                    Year = Convert.ToDateTime(row[columnName]).Year,
                    Month = Convert.ToDateTime(row[columnName]).Month
                })
                .Select(rows => new GroupModel()
                {
                    Average = rows.Average(row => Convert.ToInt32(row[avgTargetColumn])),
                    Label = new GroupLabel
                    {
                        Year = rows.Key.Year,
                        Month = rows.Key.Month
                    }
                })
                .ToList();
        }
    }
}
