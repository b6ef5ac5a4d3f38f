/*
 * Day-level solver: measures a span in days and groups DataTable rows by the calendar day in a
 * date column, either counting rows or averaging an integer-converted column per day.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Prirenor.DataStore.DataMartServices
{
    internal class DaySolver : ITimeRangeSolver
    {
        /// <summary>
        /// TotalDays keeps fractions, so 36 hours gives 1.5; a dateTo before dateFrom gives a
        /// negative value.
        /// </summary>
        public double GetTimeRangeOcurrences(DateTime dateFrom, DateTime dateTo)
        {
            return (dateTo - dateFrom).TotalDays;
        }

        /// <summary>
        /// Every date cell must convert through Convert.ToDateTime or this throws, and groups keep
        /// the order in which each day first appears; two rows on one day and one on the next give
        /// counts 2 and 1.
        /// </summary>
        public List<GroupModel> GetGroupedDataCount(DataTable data, DateTime dateFrom, DateTime dateTo, string dateColumnName)
        {
            return data.AsEnumerable()
                .GroupBy(row => new
                {                    
                    Year = Convert.ToDateTime(row[dateColumnName]).Year,
                    Month = Convert.ToDateTime(row[dateColumnName]).Month,
                    Day = Convert.ToDateTime(row[dateColumnName]).Day
                })
                .Select(rows => new GroupModel()
                {
                    Count = rows.Count(),
                    Label = new GroupLabel
                    {
                        Year = rows.Key.Year,
                        Month = rows.Key.Month,
                        Day = rows.Key.Day
                    }
                })
                .ToList();
        }

        /// <summary>
        /// Target cells pass through Convert.ToInt32, so a double 2.5 rounds to 2 before averaging;
        /// values 3 and 4 still average to 3.5.
        /// </summary>
        public List<GroupModel> GetGroupedDataAverage(DataTable data, DateTime dateFrom, DateTime dateTo, string columnName, string avgTargetColumn)
        {
            return data.AsEnumerable()
                .GroupBy(row => new
                {
                    Year = Convert.ToDateTime(row[columnName]).Year,
                    Month = Convert.ToDateTime(row[columnName]).Month,
                    Day = Convert.ToDateTime(row[columnName]).Day
                })
                .Select(rows => new GroupModel()
                {
                    Average = rows.Average(row => Convert.ToInt32(row[avgTargetColumn])),
                    Label = new GroupLabel
                    {
                        Year = rows.Key.Year,
                        Month = rows.Key.Month,
                        Day = rows.Key.Day
                    }
                })
                .ToList();
        }
    }
}
