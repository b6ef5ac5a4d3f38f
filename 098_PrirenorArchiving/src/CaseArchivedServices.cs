/*
 * Archives one Package. For each case, every registered extractor writes into a fresh JsonBuilder,
 * and the built JSON is saved through the persister. Cases that saved are then marked archived and
 * deleted from the source in one transaction, so SetTransaction must come before Archive. A failed
 * case is logged and left in the source while the rest go on, and the log is optional: the short
 * constructor passes null.
 */
using System;
using System.Collections.Generic;
using Prirenor.Archiving.DA;
using Prirenor.Archiving.Extractors;
using Prirenor.Archiving.Helpers;
using Prirenor.Archiving.QueryObjects;
using Prirenor.Archiving.UserDataSource;
using Prirenor.DA;

namespace Prirenor.Archiving
{
    internal class CaseArchivedServices : IArchivedServices
    {
        private ITransactionObject _transaction;
        /// <summary>
        /// Static, so purges are serialized across every instance, including packages running on
        /// parallel threads.
        /// </summary>
        private static readonly object LockObject = new object();
        /// <summary>
        /// Extractors run in registration order, both for Extract and for Delete.
        /// </summary>
        List<IExtractor> _extractors;
        private readonly IArchivingLog _log;
        private readonly IUserLocator _userLocator;
        private readonly IArchivedPersisterServices _persister;
        private readonly IArchivingDataSourceFactory _sourceFactory;
        private readonly IMarkArchivedCases _markArchivedCases;
        /// <summary>
        /// Used for single-case archiving; all logging is then skipped by the null checks.
        /// </summary>
        public CaseArchivedServices(IArchivingDataSourceFactory sourceFactory,
            IUserLocator userLocator,
            IMarkArchivedCases markArchivedCases,
            IArchivedPersisterServices persister)
            : this(null, sourceFactory, userLocator, markArchivedCases, persister)
        {
        }


        /// <summary>
        /// Guards creation and filling of the extractor list.
        /// </summary>
        private readonly object _lockInstanceObject = new object();

        public CaseArchivedServices(IArchivingLog log,
            IArchivingDataSourceFactory sourceFactory,
          IUserLocator userLocator,
            IMarkArchivedCases markArchivedCases,
            IArchivedPersisterServices persister)
        {
            _log = log;
            _sourceFactory = sourceFactory;
            _userLocator = userLocator;
            _markArchivedCases = markArchivedCases;
            _persister = persister;

            RegisterExtractors();
        }

        /// <summary>
        /// Must be called before Archive whenever any case can succeed, since the purge uses this
        /// transaction.
        /// </summary>
        public void SetTransaction(ITransactionObject transaction)
        {
            _transaction = transaction;
        }


        /// <summary>
        /// A failing case only clears processCompleted, so the method still returns true; false
        /// comes only from an exception in the purge or in logging. Example: five cases, one
        /// failing, means four are saved and purged, "A case failed being archived" is logged with
        /// failed 1 and success 4, and the result is true.
        /// </summary>
        public bool Archive(Package package)
        {

            var processCompleted = true;

            var casesInfo = new List<CaseInfo>();
            var packageCasesInfo = package.GetCaseInfoList();

            try
            {

                LogPackageSize(package);

                try
                {
                    // Only cases that saved are collected, so a failed case keeps its source data.
                    foreach (var caseInfo in packageCasesInfo)
                        if (ArchiveCase(package, caseInfo))
                            casesInfo.Add(caseInfo);
                        else
                            processCompleted = false;

                    // Skips the purge, and its transaction, when no case saved.
                    if (casesInfo.Count > 0)
                        PurgeArchivingSource(casesInfo);
                }
                catch (Exception e)
                {
                    // The finally block still runs after this return and writes the summary lines.
                    _log?.LogPackageError(package.Id, e.ToString());
                    return false;
                }
                finally
                {
                    if (_log != null)
                    {
                        if (processCompleted)
                            _log.LogPackageSuccess(package.Id);
                        else
                            _log.LogPackageError(package.Id, "A case failed being archived");

                        // Counts are written through LogPackageError even when every case
                        // succeeded.
                        if (packageCasesInfo.Count > 0)
                        {
                            int numFailedCases = (packageCasesInfo.Count - casesInfo.Count);
                            _log.LogPackageError(package.Id, "Count Failed Cases: " + numFailedCases);
                            _log.LogPackageError(package.Id, "Count Success Cases: " + casesInfo.Count);
                        }
                    }
                }

            }
            catch (Exception e)
            {
                // Catches exceptions raised by the logging calls themselves, such as the
                // start-size entry or the summary in the finally block.
                _log?.LogPackageError(package.Id, e.ToString());
                return false;
            }

            return true;
        }

        /// <summary>
        /// Delete all the synchronized information from the execution table
        /// </summary>
        /// <param name="CasesInfo"></param>
        private void PurgeArchivingSource(List<CaseInfo> CasesInfo)
        {
            // The transaction starts before marking and deleting. Any failure calls Rollback and
            // rethrows to Archive's inner catch, so the package returns false.
            _transaction.StartTransaction();
            try
            {
                lock (LockObject)
                {
                    _markArchivedCases.MarkCases(CasesInfo);
                    foreach (var ex in _extractors)
                        ex.Delete(_sourceFactory, CasesInfo);
                }
                _transaction.CommitTransaction();

            }
            catch (Exception)
            {
                _transaction.Rollback();
                throw;
            }
        }

        /// <summary>
        /// A new JsonBuilder per case keeps one case's data out of the next. Extractors read
        /// through the shared source factory, and any exception is logged and turns into false, so
        /// that case is not purged.
        /// </summary>
        private bool ArchiveCase(Package package, CaseInfo id)
        {
            try
            {
                IJsonBuilder jsonBuilder = new JsonBuilder(_sourceFactory);

                foreach (var ex in _extractors)
                    ex.Extract(_sourceFactory, _userLocator, id, jsonBuilder);

                var caseData = jsonBuilder.BuildCase(id);

                _persister.Save(caseData);

                _log?.LogSuccess(package.Id, id.Guid);

                return true;
            }
            catch (Exception e)
            {
                _log?.LogError(package.Id, id.Guid, e.ToString());
                return false;
            }
        }


        /// <summary>
        /// Records the package size at the start through the error channel of the log.
        /// </summary>
        private void LogPackageSize(Package package)
        {
            var count = package.Count();

            if (_log != null)
                _log.LogPackageError(package.Id, string.Format("Starting package processing, size= {0}", count));
        }

        /// <summary>
        /// Registers the seven extractors; the null check lets a second call return without adding
        /// duplicates.
        /// </summary>
        private void RegisterExtractors()
        {
            if (_extractors != null)
                return;
            lock (_lockInstanceObject)
            {
                if (_extractors == null)
                    _extractors = new List<IExtractor>();

                _extractors.Add(new ActivityInformationExtractor());
                _extractors.Add(new CaseAdminInformationExtractor());
                _extractors.Add(new CaseStateExtractor());
                _extractors.Add(new AssignationExtractor());
                _extractors.Add(new UserInformationExtractor());
                _extractors.Add(new WorkitemStateExtractor());
                _extractors.Add(new WorkitemAdminInformationExtractor());
            }
        }
    }
}
