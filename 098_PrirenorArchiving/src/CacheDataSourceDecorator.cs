/*
 * Caches one source table's rows for a fixed set of cases and answers reads by filtering that
 * cached table. The rows are fetched once through the wrapped factory, on first use or when
 * LoadData forces the fetch. Deletes skip the cache and go straight to the wrapped factory, so the
 * cached rows stay as they were loaded.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Prirenor.Archiving.Data;
using Prirenor.Archiving.Extractors;

namespace Prirenor.Archiving
{
    class CacheDataSourceDecorator : ILogDataProcessor
    {
        private readonly IArchivingDataSourceFactory _dataSourceFactory;
        private readonly EDataSourceTable _sourceTable;
        private readonly Lazy<LogData> _data;

        public CacheDataSourceDecorator(IArchivingDataSourceFactory dataSourceFactory, EDataSourceTable sourceTable,
            IEnumerable<CaseInfo> cases)
        {
            _dataSourceFactory = dataSourceFactory;
            _sourceTable = sourceTable;
            // Passing false makes the Lazy not thread-safe, so the first read must not race.
            // CachedDataSourceFactory forces it through LoadData under its write lock, and a
            // loader exception is cached and rethrown on later reads.
            _data = new Lazy<LogData>(() => dataSourceFactory.GetData(sourceTable, cases), false);
        }

        public LogData GetData(CaseInfo caseInfo) => GetData(new[] { caseInfo });

        public LogData GetData(IEnumerable<CaseInfo> caseInfo) => FilterCacheTable(caseInfo);

        public void DeleteData(CaseInfo caseInfo) => DeleteData(new[] { caseInfo });

        public void DeleteData(IEnumerable<CaseInfo> caseInfo) => _dataSourceFactory.DeleteData(_sourceTable, caseInfo);

        public void LoadData()
        {
            // Touching Value forces the one fetch for all the cases given to the constructor.
            var _ = _data.Value;
        }

        /// <summary>
        /// Filters the cached rows to the requested cases and copies them, sorted by the source's
        /// sort column, into a new table. Only cases that were in the loaded set can return rows.
        /// </summary>
        private LogData FilterCacheTable(IEnumerable<CaseInfo> caseInfo)
        {
            var source = _data.Value;

            DataView dataView = null;

            try
            {
                dataView = new DataView(source.Data, MakeCaseFilter(caseInfo), source.SortColumn,
                    DataViewRowState.CurrentRows);
                return new LogData
                {
                    Data = dataView.ToTable(source.TableName),
                    TableName = source.TableName,
                    SortColumn = source.SortColumn

                };
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                // Disposed whether or not the copy succeeded; the returned table does not depend
                // on the view.
                dataView?.Dispose();
            }
        }

        /// <summary>
        /// For cases with ids 5 and 7 this yields "idCase IN (5,7)".
        /// </summary>
        private static string MakeCaseFilter(IEnumerable<CaseInfo> caseInfo)
        {
            return $"idCase IN ({string.Join(",", caseInfo.Select(id => id.Id).ToList())})";
        }
    }
}
