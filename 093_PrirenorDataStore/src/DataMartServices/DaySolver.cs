/*
 * Works at calendar-day granularity. It reports a span's length in days and groups dated rows by
 * the year, month and day of a date column. For each group it either counts the rows or averages
 * another column.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Prirenor.DA;
using Newtonsoft.Json;

namespace Prirenor.DataStore.DataMartServices
{
internal class DaySolver : ITimeRangeSolver
{
    /// <summary>
    /// Fractional days: a 36-hour span gives 1.5.
    /// </summary>
    public double GetTimeRangeOcurrences(DateTime dateFrom, DateTime dateTo)
    {
        var domainDateLapse = dateTo - dateFrom;
        return domainDateLapse.TotalDays;
    }

    /// <summary>
    /// The time of day is dropped, so rows at 09:00 and 17:00 on the same day share a group. Groups
    /// come out in the order of their first row in the table, and days without rows produce no
    /// group.
    /// </summary>
    public List<GroupModel> GetGroupedDataCount(DataTable data, DateTime dateFrom, DateTime dateTo, string columnName)
    {
        return data.AsEnumerable().GroupBy(row => new
        {
            Year = Convert.ToDateTime(row[columnName]).Year,
            Month = Convert.ToDateTime(row[columnName]).Month,
            Day = Convert.ToDateTime(row[columnName]).Day
        }).Select(rows => new GroupModel
        {
            Count = rows.Count(),
            Label = new GroupLabel
            {
                Year = rows.Key.Year,
                Month = rows.Key.Month,
                Day = rows.Key.Day
            }
        }).ToList();
    }

    /// <summary>
    /// Each value of avgTargetColumn is converted to int before averaging, and the average is a
    /// double: values 2 and 3 on the same day give 2.5.
    /// </summary>
    public List<GroupModel> GetGroupedDataAverage(DataTable data, DateTime dateFrom, DateTime dateTo, string columnName, string avgTargetColumn)
    {
        return data.AsEnumerable().GroupBy(row => new
        {
            Year = Convert.ToDateTime(row[columnName]).Year,
            Month = Convert.ToDateTime(row[columnName]).Month,
            Day = Convert.ToDateTime(row[columnName]).Day
        }).Select(rows => new GroupModel
        {
            Average = rows.Average(row => Convert.ToInt32(row[avgTargetColumn])),
            Label = new GroupLabel
            {
                Year = rows.Key.Year,
                Month = rows.Key.Month,
                Day = rows.Key.Day
            }
        }).ToList();
    }
}
}
