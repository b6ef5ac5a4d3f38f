/*
 * Counts 120-day periods in a date span, fractions included: 240 days gives 2.0.
 */
using System;

namespace Prirenor.DataStore.DataMartServices
{
    internal partial class QuarterSolver : ITimeRangeSolver
    {
        public double GetTimeRangeOcurrences(DateTime dateFrom, DateTime dateTo)
        {
            return (dateTo - dateFrom).TotalDays / 120d;
        }
    }
}
