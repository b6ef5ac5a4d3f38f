/*
 * Counts 60-day periods in a date span, fractions included: 120 days between the dates gives 2.0.
 */
using System;

namespace Prirenor.DataStore.DataMartServices
{
    internal partial class BimesterSolver : ITimeRangeSolver
    {
        public double GetTimeRangeOcurrences(DateTime dateFrom, DateTime dateTo)
        {
            return (dateTo - dateFrom).TotalDays / 60d;
        }
    }
}
