/*
 * Year-level solver: measures a span in 365-day years and groups DataTable rows by the year of a
 * date column, counting rows or averaging an integer-converted column per year.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Prirenor.DataStore.DataMartServices
{
    internal class YearSolver : ITimeRangeSolver
    {
        /// <summary>
        /// Unlike the other solvers this uses whole Days, dropping hours: 400 days and 20 hours
        /// gives 400/365, about 1.096, and a 366-day leap year gives about 1.003.
        /// </summary>
        public double GetTimeRangeOcurrences(DateTime dateFrom, DateTime dateTo)
        {
            return dateTo.Subtract(dateFrom).Days / 365d;
        }

        /// <summary>
        /// Only the year forms the key, so a table spanning three years yields at most three
        /// groups.
        /// </summary>
        public List<GroupModel> GetGroupedDataCount(DataTable data, DateTime dateFrom, DateTime dateTo, string dateColumnName)
        {
            return data.AsEnumerable()
                .GroupBy(row => new
                {
                    Year = Convert.ToDateTime(row[dateColumnName]).Year
                })
                .Select(rows => new GroupModel()
                {
                    Count = rows.Count(),
                    Label = new GroupLabel
                    {
                        Year = rows.Key.Year
                    }
                })
                .ToList();
        }

        public List<GroupModel> GetGroupedDataAverage(DataTable data,  DateTime dateFrom, DateTime dateTo, string columnName, string avgTargetColumn)
        {
            return data.AsEnumerable()
            .GroupBy(row => new
            {
                Year = Convert.ToDateTime(row[columnName]).Year
            })
            .Select(rows => new GroupModel()
            {
                Average = rows.Average(row => Convert.ToInt32(row[avgTargetColumn])),
                Label = new GroupLabel
                {                    
                    Year = rows.Key.Year
                }
            })
            .ToList();
        }
    }
}
