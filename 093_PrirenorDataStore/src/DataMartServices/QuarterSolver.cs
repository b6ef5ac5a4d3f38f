/*
 * Measures a date span in units of 120 days, that is four 30-day months, for the range solver
 * chosen by the factory.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Prirenor.DA;
using Newtonsoft.Json;


namespace Prirenor.DataStore.DataMartServices
{
internal class QuarterSolver : ITimeRangeSolver
{
    /// <summary>
    /// The result is fractional: a 180-day span gives 180 / 30 / 4 = 1.5.
    /// </summary>
    public double GetTimeRangeOcurrences(DateTime dateFrom, DateTime dateTo)
    {
        var domainDateLapse = dateTo - dateFrom;
        return domainDateLapse.TotalDays / 30 / 4;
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
