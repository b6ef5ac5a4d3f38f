/*
 * Base for report classes. Each one supplies a SQL template with tokens such as {0}, and
 * GetDataTable swaps each token for text from ProcessFilters and runs the result.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Prirenor.DA;

namespace Prirenor.DataStore.Reports.Reports
{
    abstract class BaseReportDA
    {
        protected abstract string ReportName { get; }

        protected abstract string BasicQuery();

        /// <summary>
        /// Each filter key is replaced everywhere in the template in turn, so a "{2}" with an empty
        /// value simply vanishes from the SQL. A null filter map leaves the template as it is.
        /// </summary>
        public DataTable GetDataTable(CConfiguration source,Dictionary<string, string> dataParams, ReportType type)
        {
            var filters = ProcessFilters(dataParams, type);
            var query = BasicQuery();
            if (filters != null)
            {
                query = filters.Keys.Aggregate(query, (current, key) => current.Replace(key, filters[key]));
            }
            
            return GetDataFromQuery(source, query, ReportName);
        }

        protected virtual Dictionary<string, string> ProcessFilters(Dictionary<string, string> dataParams, ReportType type)
        {
            return FilterHelper.GetAllFilters(dataParams, type);
        }

        private DataTable GetDataFromQuery(CConfiguration source, string query, string tableName)
        {
            var configurationProvider = new ConfigurationService();
            // The provider is disposed when the using block ends, even when RunQuery throws. Only
            // the first table of the returned DataSet is given back.
            using (var ddp = configurationProvider.GetDataProvider(source))
            {
                try
                {
                    DataSet ds = ddp.RunQuery(query, tableName);
                    return ds.Tables[0];
                }
                catch (Exception)
                {
                    throw;
                }
            }

        }

        /// <summary>
        /// Packs local time as yyyyMMddHH: month 3 adds 30000 and hour 14 adds 14.
        /// </summary>
        protected static long GetTodayId()
        {
            DateTime today = DateTime.Now;
            return today.Year * 1000000 + today.Month * 10000 + today.Day*100+today.Hour;
        }

    }
}
