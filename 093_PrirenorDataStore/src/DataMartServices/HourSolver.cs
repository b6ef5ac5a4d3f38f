/*
 * Measures a date span in hours for the range solver chosen at hourly granularity.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Prirenor.DA;
using Newtonsoft.Json;

namespace Prirenor.DataStore.DataMartServices
{
internal class HourSolver : ITimeRangeSolver
{
    /// <summary>
    /// TotalHours is fractional. Because callers add a day to the To date, a From and To on the
    /// same day give 24.
    /// </summary>
    public double GetTimeRangeOcurrences(DateTime dateFrom, DateTime dateTo)
    {
        var domainDateLapse = dateTo - dateFrom;
        return domainDateLapse.TotalHours;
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
