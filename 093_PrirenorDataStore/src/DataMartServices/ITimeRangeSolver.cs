/*
 * Per-granularity contract: how many periods a date span holds, and DataTable rows grouped by a
 * date column into per-period counts or averages of another column.
 */
using System;
using System.Collections.Generic;

namespace Prirenor.DataStore.DataMartServices
{
    internal interface ITimeRangeSolver
    {
        double GetTimeRangeOcurrences(DateTime dateFrom, DateTime dateTo);
        List<GroupModel> GetGroupedDataCount(System.Data.DataTable data, DateTime dateFrom, DateTime dateTo, string dateColumnName);
        List<GroupModel> GetGroupedDataAverage(System.Data.DataTable data, DateTime dateFrom, DateTime dateTo, string columnName, string avgTargetColumn);
    }
}
