using System;

namespace Prirenor.DataStore.DataMartServices
{
    internal partial class SemesterSolver : ITimeRangeSolver
    {
        public double GetTimeRangeOcurrences(DateTime dateFrom, DateTime dateTo)
        {
            // Uses a fixed 180-day period, so 365 days gives about 2.03.
            return (dateTo - dateFrom).TotalDays / 180d;
        }
    }
}
