/*
 * Week solver whose span measure counts 7-day periods.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace Prirenor.DataStore.DataMartServices
{
    internal partial class WeekSolver : ITimeRangeSolver
    {
        /// <summary>
        /// TotalDays keeps fractions: 14 days gives 2.0, 3.5 days gives 0.5, and a dateTo before
        /// dateFrom gives a negative count.
        /// </summary>
        public double GetTimeRangeOcurrences(DateTime dateFrom, DateTime dateTo)
        {
            return (dateTo - dateFrom).TotalDays / 7d;
        }

        public List<GroupModel> GetGroupedDataCount(DataTable data, DateTime dateFrom, DateTime dateTo, string dateColumnName)
        {
            throw new NotImplementedException();
        }

        public List<GroupModel> GetGroupedDataAverage(DataTable data, DateTime dateFrom, DateTime dateTo, string columnName, string avgTargetColumn)
        {
            throw new NotImplementedException();
        }
    }
}
