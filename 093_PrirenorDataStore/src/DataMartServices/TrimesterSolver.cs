/*
 * Trimester solver whose span measure counts 90-day periods.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace Prirenor.DataStore.DataMartServices
{
    internal partial class TrimesterSolver : ITimeRangeSolver
    {
        /// <summary>
        /// TotalDays keeps fractions: 180 days gives 2.0, 45 days gives 0.5, and a dateTo before
        /// dateFrom gives a negative count.
        /// </summary>
        public double GetTimeRangeOcurrences(DateTime dateFrom, DateTime dateTo)
        {
            return (dateTo - dateFrom).TotalDays / 90d;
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
