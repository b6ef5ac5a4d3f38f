/*
 * Measures a date span in two-month units, with each month counted as 30 days.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Prirenor.DA;

namespace Prirenor.DataStore.DataMartServices
{
internal class BimesterSolver : ITimeRangeSolver
{
    /// <summary>
    /// The result is fractional: a 90-day span gives 90 / 30 / 2 = 1.5, and a dateTo earlier than
    /// dateFrom gives a negative value.
    /// </summary>
    public double GetTimeRangeOcurrences(DateTime dateFrom, DateTime dateTo)
    {
        var domainDateLapse = dateTo - dateFrom;
        return domainDateLapse.TotalDays / 30 / 2;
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
