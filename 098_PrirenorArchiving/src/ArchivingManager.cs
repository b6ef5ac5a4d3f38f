/*
 * Archives solved cases either one at a time or in bulk over a date range. A single case is read,
 * wrapped in a one-case Package, its source data is preloaded into a cache and it is archived
 * synchronously. Bulk archiving queries all cases in the range, splits them into packages, and
 * shares one started log, one preloaded user locator, one persister and one archive marker across
 * packages. Each package gets its own cached source factory and transaction, and
 * ProcessUnitManager runs the packages in parallel up to MaxThreads before the log is stopped.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Reflection;
using Prirenor.Archiving.Data;
using Prirenor.Archiving.DA;
using Prirenor.Archiving.DA.Indexes;
using Prirenor.Archiving.DA.PersistenceServiceImpl;
using Prirenor.Archiving.Helpers;
using Prirenor.Archiving.Notifications;
using Prirenor.Archiving.QueryObjects;
using Prirenor.Archiving.QueryObjects.Log;
using Prirenor.Archiving.Threading;
using Prirenor.Archiving.UserDataSource;
using Prirenor.DA;
using Prirenor.Injection.Attributes;

namespace Prirenor.Archiving
{
   
    /// <summary>
    /// The attribute lets the module's default-implementation scan register this class, giving a
    /// new instance to each dependency.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.InstancePerDependency)]
    internal class ArchivingManager : IArchivingManager
    {
        /// <summary>
        /// Returns false when the case query yields no row; otherwise returns what Archive reports.
        /// caseGUID must be a GUID string and casSolutionDate non-null, or the Field reads throw.
        /// </summary>
        public bool ArchiveCase(int idCase, IArchivingPersistenceObject targetConfiguration, CConfiguration sourceConfiguration)
        {
            var solutionCases = GetCaseSingleDataSet(idCase, sourceConfiguration);
            if (solutionCases.Tables.Count > 0 && solutionCases.Tables[0].Rows.Count > 0)
            {
                var caseRow = solutionCases.Tables[0].Rows[0];

                var guid = new Guid(caseRow.Field<string>("caseGUID"));
                var solutionDate = caseRow.Field<DateTime>("casSolutionDate");

                var id = new CaseInfo(idCase, guid, solutionDate);

                // The cache wrapper must be loaded before Archive runs: until LoadCache is called,
                // its DeleteData has no processor to use.
                var sourceFactory = new CachedDataSourceFactory(new ArchivingDataSourceFactory(sourceConfiguration));
                var userLocator = new UserLocator(new UserDataSourceFactory(sourceConfiguration), new FillUserListFactory());
                var markArchivedCases = new MarkArchivedCases(sourceConfiguration);
                // The persister implementation is chosen by the target configuration's
                // PersisterType.
                var iPersister = new PersisterFactory().GetPersister(
                    targetConfiguration.PersisterType,
                    targetConfiguration);
                var caseArchivedServices =
                    new CaseArchivedServices(sourceFactory,
                        userLocator,
                        markArchivedCases,
                        iPersister);

                // Preloads every source table for just this case, so the extractors and deletes
                // work from the cache.
                sourceFactory.LoadCache(new[] { id });
                // The transaction must be set before Archive, because the purge step after saving
                // starts and commits it.
                caseArchivedServices.SetTransaction(new TransactionObject(sourceConfiguration));
                return caseArchivedServices.Archive(new Package(id));
            }
            return false;
        }

        /// <summary>
        /// Only forwards to the thread-based variant.
        /// </summary>
        private bool ArchiveCasesInt(ICancelNotificationService cancelNotification,
            IArchivingPersistenceObject targetConfiguration,
            ArchivingManagerConfiguration archivingManagerConfiguration,
            CConfiguration sourceConfiguration)
        {
            return ArchiveCasesIntThread(cancelNotification, targetConfiguration, archivingManagerConfiguration,
                sourceConfiguration);
        }

        /// <summary>
        /// Runs synchronously: StartProcess does not return until the package work ends. The result
        /// is true whenever it finishes, and per-package failures are recorded only in the log.
        /// </summary>
        private bool ArchiveCasesIntThread(ICancelNotificationService cancelNotification,
            IArchivingPersistenceObject targetConfiguration,
            ArchivingManagerConfiguration archivingManagerConfiguration,
            CConfiguration sourceConfiguration)
        {
            var listSolutionCases =
                GetCaseInfoList(GetCasesDataSet(archivingManagerConfiguration.FromDate,
                    archivingManagerConfiguration.ToDate, sourceConfiguration));

            // Splits the case list into packages of up to PackageSize cases each.
            var packageList = new PackageManager().GetPackages(archivingManagerConfiguration.PackageSize, listSolutionCases);
            // The text log is written next to the executing assembly.
            var filePath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "ArchivingApplicationLog.txt");

            // One queued log fans entries out to the file and to the database. It is started
            // before any package runs and stopped only after processing returns.
            var log = new QueuedLog(new ManagerLog(new List<IArchivingLog> { new FileLog(filePath), new DatabaseLog(sourceConfiguration) }));
            log.Start();


            var userLocator = new UserLocator(new UserDataSourceFactory(sourceConfiguration), new FillUserListFactory());
            // Users are loaded once here and the same locator is shared by every package.
            userLocator.LoadData();

            var persister = new PersisterFactory().GetPersister(targetConfiguration.PersisterType,
                targetConfiguration);
            var markArchivedCases = new MarkArchivedCases(sourceConfiguration);
            var processManager = new ProcessUnitManager<PackageProcess>(archivingManagerConfiguration.MaxThreads);


            foreach (var package in packageList)
            {
                // Each package gets its own cached factory, which is also handed to its
                // PackageProcess.
                var sourceFactory = new CachedDataSourceFactory(new ArchivingDataSourceFactory(sourceConfiguration));

                var caseArchivedServices =
                    new CaseArchivedServices(log,
                       sourceFactory,
                       userLocator,
                       markArchivedCases,
                       persister);


                // Each package owns a separate transaction object, so one package's purge commits
                // or rolls back on its own.
                caseArchivedServices.SetTransaction(new TransactionObject(sourceConfiguration));

                processManager.Add(new PackageProcess(caseArchivedServices, sourceFactory, cancelNotification, package));
            }

            // Blocks until all queued packages are processed or processing is stopped, which is
            // why log.Stop can follow directly.
            processManager.StartProcess();
            log.Stop();

            return true;
        }

        /// <summary>
        /// With no fromDate the query has only an upper bound. Shifting toDate by one day turns a
        /// ToDate of the 10th at midnight into the 11th at midnight.
        /// </summary>
        private DataSet GetCasesDataSet(DateTime? fromDate, DateTime toDate, CConfiguration sourceConfiguration)
        {
            //The final date includes the whole last day.
            toDate = toDate.AddDays(1);

            return  fromDate == null
            ? new CaseListWithoutStartDate(sourceConfiguration, toDate, "Cases").GetDataSet()
            : new CaseListWithStartDate(sourceConfiguration, fromDate.Value, toDate, "Cases").GetDataSet();
        }

        /// <summary>
        /// Reads only the first table of the set. Ids and counts are parsed from their text form,
        /// and casSolutionDate is cast directly, so a DBNull there throws InvalidCastException.
        /// </summary>
        private static IEnumerable<CaseInfo> GetCaseInfoList(DataSet caseTable)
        {
            var list = new List<CaseInfo>();
            foreach (DataRow row in caseTable.Tables[0].Rows)
            {
                var id = int.Parse(row["idCase"].ToString());
                var guid = new Guid(row["caseGuid"].ToString());
                var caseSolutionDate = (DateTime)row["casSolutionDate"];

                var caseInfo = new CaseInfo(id, guid, caseSolutionDate) { NumWorkitems = int.Parse(row["numWorkitems"].ToString()) };

                list.Add(caseInfo);
            }

            return list;
        }

        /// <summary>
        /// Queries a single case into a table named "Case"; ArchiveCase reads its first table.
        /// </summary>
        private DataSet GetCaseSingleDataSet(int idCase, CConfiguration sourceConfiguration)
        {
            return new CaseSingle(sourceConfiguration, "Case", idCase).GetDataSet();
        }

        /// <summary>
        /// Public entry for bulk archiving; the whole run happens inside this call.
        /// </summary>
        public bool ArchiveCases(ICancelNotificationService cancelNotification, IArchivingPersistenceObject targetConfiguration,
            ArchivingManagerConfiguration archivingManagerConfiguration, CConfiguration sourceConfiguration) =>
            ArchiveCasesInt(cancelNotification, targetConfiguration, archivingManagerConfiguration, sourceConfiguration);
    }
}
