/*
 * Works at month granularity. It measures a span in 30-day months and groups dated rows by
 * calendar year and month. For each group it either counts the rows or averages another column.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Prirenor.DA;
using Newtonsoft.Json;

namespace Prirenor.DataStore.DataMartServices
{
internal class MonthSolver : ITimeRangeSolver
{
    /// <summary>
    /// A 45-day span gives 1.5, so the result does not follow the real lengths of calendar months.
    /// </summary>
    public double GetTimeRangeOcurrences(DateTime dateFrom, DateTime dateTo)
    {
        var domainDateLapse = dateTo - dateFrom;
        return domainDateLapse.TotalDays / 30;
    }

    /// <summary>
    /// Day stays 0 in each label, so it is left out of the JSON. Groups come out in the order of
    /// their first row, and months without rows produce no group.
    /// </summary>
    public List<GroupModel> GetGroupedDataCount(DataTable data, DateTime dateFrom, DateTime dateTo, string dateColumnName)
    {
        return data.AsEnumerable().GroupBy(row => new
        {
            Year = Convert.ToDateTime(row[dateColumnName]).Year,
            Month = Convert.ToDateTime(row[dateColumnName]).Month
        }).Select(rows => new GroupModel
        {
            Count = rows.Count(),
            Label = new GroupLabel
            {
                Year = rows.Key.Year,
                Month = rows.Key.Month
            }
        }).ToList();
    }

    /// <summary>
    /// Averages avgTargetColumn per month after converting each value to int; a month holding 4 and
    /// 7 gives 5.5.
    /// </summary>
    public List<GroupModel> GetGroupedDataAverage(DataTable data, DateTime dateFrom, DateTime dateTo, string columnName, string avgTargetColumn)
    {
        return data.AsEnumerable().GroupBy(row => new
           {
                Year = Convert.ToDateTime(row[columnName]).Year,
                Month = Convert.ToDateTime(row[columnName]).Month
            }).Select(rows => new GroupModel
            {
                Average = rows.Average(row => Convert.ToInt32(row[avgTargetColumn])),
                Label = new GroupLabel
                {
                    Year = rows.Key.Year,
                    Month = rows.Key.Month
                }
            }).ToList();
    }
}
}
