/*
 * Wraps another source factory and, once LoadCache has run, serves every table's reads from
 * per-table CacheDataSourceDecorator instances built for one set of cases. Before that, reads go
 * straight to the wrapped factory, but deletes need the cache. LoadCache fills the dictionary
 * under a write lock and readers take the read lock, so reads wait while a load is running.
 * Calling LoadCache again replaces every decorator with one for the new case set.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using Prirenor.Archiving.Data;
using Prirenor.Archiving.Extractors;

namespace Prirenor.Archiving
{
    internal class CachedDataSourceFactory : IArchivingDataSourceFactory
    {
        private readonly IArchivingDataSourceFactory _dataSourceFactory;
        private readonly ConcurrentDictionary<EDataSourceTable, ILogDataProcessor> _cachedProcessors = new ConcurrentDictionary<EDataSourceTable, ILogDataProcessor>();
        private readonly ReaderWriterLockSlim _dictionaryLock = new ReaderWriterLockSlim();
        private bool _isCacheSet;


        public CachedDataSourceFactory(IArchivingDataSourceFactory dataSourceFactory)
        {
            _dataSourceFactory = dataSourceFactory;
        }

        /// <summary>
        /// Returns null until LoadCache has finished, so callers must check IsCacheSet first.
        /// </summary>
        private ILogDataProcessor GetDataSource(EDataSourceTable sourceTable)
        {

            if (!IsCacheSet())
                return null;

            _dictionaryLock.EnterReadLock();
            try
            {
                // After a completed LoadCache every enum value has an entry, so this lookup finds
                // one.
                return _cachedProcessors[sourceTable];
            }
            finally
            {
                _dictionaryLock.ExitReadLock();
            }
        }

        public LogData GetData(EDataSourceTable sourceTable, CaseInfo caseId)
        {
            // Before caching, reads fall through to the wrapped factory uncached.
            if (!IsCacheSet())
                return _dataSourceFactory.GetData(sourceTable, caseId);

            return GetDataSource(sourceTable).GetData(caseId);
        }

        public LogData GetData(EDataSourceTable sourceTable, IEnumerable<CaseInfo> cases)
        {
            if (!IsCacheSet())
                return _dataSourceFactory.GetData(sourceTable, cases);

            return GetDataSource(sourceTable).GetData(cases);
        }

        /// <summary>
        /// Both delete overloads need LoadCache to have run first; the decorator then forwards the
        /// delete to the wrapped factory.
        /// </summary>
        public void DeleteData(EDataSourceTable sourceTable, CaseInfo caseId) => GetDataSource(sourceTable).DeleteData(caseId);

        public void DeleteData(EDataSourceTable sourceTable, IEnumerable<CaseInfo> cases) => GetDataSource(sourceTable).DeleteData(cases);

        public bool IsCacheSet() => _isCacheSet;

        /// <summary>
        /// Builds one decorator per enum value and loads it at once, so each table is fetched in a
        /// single query covering all the given cases.
        /// </summary>
        public void LoadCache(IEnumerable<CaseInfo> cases)
        {
            _dictionaryLock.EnterWriteLock();
            try
            {
                foreach (EDataSourceTable enumValue in Enum.GetValues(typeof(EDataSourceTable)))
                {
                    var cachedDataSourceDecorator = new CacheDataSourceDecorator(_dataSourceFactory, enumValue, cases);
                    _cachedProcessors[enumValue] = cachedDataSourceDecorator;
                    cachedDataSourceDecorator.LoadData();
                }

                // Set only after every table has loaded; if one load throws, the flag stays false
                // and reads keep going to the wrapped factory.
                _isCacheSet = true;
            }
            finally
            {
                _dictionaryLock.ExitWriteLock();
            }
        }
    }
}
