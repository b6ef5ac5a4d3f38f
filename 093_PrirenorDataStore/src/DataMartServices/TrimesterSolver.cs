using System;

namespace Prirenor.DataStore.DataMartServices
{
    internal partial class TrimesterSolver : ITimeRangeSolver
    {
        public double GetTimeRangeOcurrences(DateTime dateFrom, DateTime dateTo)
        {
            // Uses a fixed 90-day period, so 180 days gives 2.0.
            return (dateTo - dateFrom).TotalDays / 90d;
        }
    }
}
