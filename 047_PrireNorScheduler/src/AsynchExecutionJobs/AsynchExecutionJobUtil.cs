/*
 * Runs the scheduler's version 1 asynchronous jobs. A factory maps each EAsynchJobType to an
 * IAsynchExecutionJobs class, and each job class cleans, extracts or refreshes data when one of
 * its Execute overloads is called. Each job class defined here reports one unit of work. Its
 * progress overload runs the plain range overload and then reports a single named step.
 * AsyncExecutionJobUtil keeps a day-of-week entry per job in the global cache, which the offline
 * forms job checks so that it skips repeat runs on the same day. ReachingKeyLimit is a lazily
 * created singleton that queries a sequence table only when the date differs from its previous
 * call, and writes a warning for each sequence name found.
 */
using System;
using System.Collections.Generic;
using PrireNor.Cache;
using PrireNor.Defs;
using PrireNor.Defs.BAEnvironment;
using PrireNor.Scheduler.DA;
using PrireNor.Scheduler.JobsMetadataExecution.DataTrigger;
using Prirenor.UtilCommon.Logger.EventLogCore;
using Prirenor.UtilCommon.Scheduler.Enum;
using Prirenor.UtilCommon.Scheduler.Interfaces;
using PrireNor.Web.Interfaces.Forms.OfflineForms;
using Prirenor.DataStore.Extract;
using Prirenor.Injection;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;
using static Prirenor.Injection.Factories.Bind;
using Prirenor.UtilCommon.Scheduler.VOs;
using ServiceLocator = Prirenor.Injection.ServiceLocator;


namespace PrireNor.Scheduler.AsynchExecutionJobs
{
    /// <summary>
    /// Static helpers that record and test, through the global cache, on which weekday a job last
    /// ran; the job name is the cache key.
    /// </summary>
    public class AsyncExecutionJobUtil
    {
        /// <summary>
        /// <param name="jobName"></param>
        /// Register a Job in the cache mechanism when it has been executed.
        /// </summary>
        public static void RegisterExecutionDayJOB(string jobName)
        {
            // Stores the weekday as an int (Sunday 0 to Saturday 6) in the DAYOFWEEK region, keyed
            // by the job name.
            CCacheManager.GlobalCache.Add("DAYOFWEEK", jobName, (int)DateTime.Now.DayOfWeek);
        }

        /// <summary>
        /// <param name="jobName"></param>
        /// Check if a Job has been executed in the current day.
        /// </summary>
        public static bool IsRegisterExecutionDayJOB(string jobName)
        {
            // Null means the job has no entry, which counts as not run today.
            var registeredDay = CCacheManager.GlobalCache.GetData("DAYOFWEEK", jobName);
            if (registeredDay != null)
            {
                // Example: a registration on a Wednesday stores 3. A check on a Wednesday gives 3
                // == 3 and returns true; a check on a Thursday gives 4 ≠ 3 and returns false. The
                // cast expects the boxed int that RegisterExecutionDayJOB stored.
                if ((int)registeredDay == (int)DateTime.Now.DayOfWeek)
                {
                    return true;
                }
            }
            return false;
        }
    }

    /// <summary>
    /// Empty subclass that makes IAsynchExecutionJobFactory reachable through the global lazy
    /// service locator base, for callers without constructor injection.
    /// </summary>
    public class AsynchExecutionJobFactoryServiceLocator : ServiceLocator.GlobalLazyComponentForLegacyCode<IAsynchExecutionJobFactory>
    {
    }

	[Obsolete("Scheduler 1.0 former implementation")]
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    internal class MappingAsynchExecutionJobFactory : FactoryBase<EAsynchJobType, IAsynchExecutionJobs>, IAsynchExecutionJobFactory
    {
        /// <summary>
        /// The property is expression-bodied, so each read builds a new dictionary. A repeated key
        /// would make the initializer throw ArgumentException on read. WFEAsyncClose, CleanWFEData
        /// and CleanCasesDataJob all bind the same class.
        /// </summary>
        protected override Dictionary<EAsynchJobType, TypeBinding<IAsynchExecutionJobs>> Types => new Dictionary<EAsynchJobType, TypeBinding<IAsynchExecutionJobs>>
        {
            {
                EAsynchJobType.UploadOfflineForms, Bind.To<CAsynchUpdateOfflineFormsImpl>()
            },
            {
                EAsynchJobType.WFEAsyncClose,
                Bind.To<CWFEAsyncCloseImp>()
            },
            {
                EAsynchJobType.DataStore,
                Bind.To<DataStoreRunner>()
            },
            {
                EAsynchJobType.DeleteCaseResources,
                Bind.To<DeleteCaseResourcesJob>()
            },
            {
                EAsynchJobType.DataTrigger,
                Bind.To<DataTriggerCleanUp>()
            },
            {
                EAsynchJobType.CleanCatalogTables,
                Bind.To<CleanCatalogImp>()
            },
            // The case data clean-up (v2's CleanCasesData job and its v1 name CleanWFEData share
            // one job definition) is the WFE close job's work, as the clean-cases migrator runs it.
            {
                EAsynchJobType.CleanWFEData,
                Bind.To<CWFEAsyncCloseImp>()
            },
            {
                EAsynchJobType.CleanCasesDataJob,
                Bind.To<CWFEAsyncCloseImp>()
            },
            // The queue jobs of the v1 task list (SchedulableTaskFactory), see AsynchQueueJobs.cs.
            {
                EAsynchJobType.AsynchMetadataCache,
                Bind.To<AsynchMetadataCacheJob>()
            },
            {
                EAsynchJobType.AsynchRemoteCommand,
                Bind.To<AsynchRemoteCommandJob>()
            },
            {
                EAsynchJobType.AsynchSlowWorkflow,
                Bind.To<AsynchSlowWorkflowJob>()
            },
            {
                EAsynchJobType.AsynchFileSynchronization,
                Bind.To<AsynchFileSynchronizationJob>()
            },
            {
                EAsynchJobType.AsynchTaskNotification,
                Bind.To<AsynchTaskNotificationJob>()
            }
        };

        public MappingAsynchExecutionJobFactory(IDependencyInjector injector) : base(injector)
        {
        }
    }

    /// <summary>
    /// Clears catalog tables only when the current business environment is DEVELOPMENT. Both
    /// Execute overloads ignore their time arguments and take the same path.
    /// </summary>
    [DefaultLifetimeScope(LifetimeScopeType.Transient)]
    public class CleanCatalogImp : IAsynchExecutionJobs
    {
        /// <summary>
        /// The job is one step: the run that Execute(drRange, updateFunction) reports.
        /// </summary>
        public int GetAmountOfWorkToDo()
        {
            return 1;
        }

        /// <summary>
        /// Runs as Execute(drRange) does, then reports the step to updateFunction (null: no report).
        /// </summary>
        public void Execute(IOperationalRange drRange, Action<PrireNor.Scheduler.Migrators.MigrationProgressUpdate> updateFunction)
        {
            Execute(drRange);
            updateFunction?.Invoke(new PrireNor.Scheduler.Migrators.MigrationProgressUpdate { CurrentTask = "Clean catalog tables" });
        }

        private readonly IBusinessEnvironmentService _businessEnvironment;
        private readonly IEventLogService _eventLogService;

        public CleanCatalogImp(IEventLogService eventLogService,
                               IBusinessEnvironmentService businessEnvironment)
        {
            _eventLogService = eventLogService;
            _businessEnvironment = businessEnvironment;
        }

        public void Execute(TimeSpan startHour, TimeSpan endHour)
        {
            CleanCatalog();
        }

        public void Execute(IOperationalRange timeRanges)
        {
            CleanCatalog();
        }

        private void CleanCatalog()
        {
            try
            {
                // An exception from the environment lookup or the table cleaning is caught below.
                // It is logged to the scheduler trace and the event log and not rethrown, so
                // Execute returns normally.
                var envType = _businessEnvironment.GetCurrentEnvironment().EnvType;
                if (envType == EnvironmentType.DEVELOPMENT)
                {
                    CleanCatalogTablesDA.CleanTables();
                }
            }
            catch (Exception e)
            {
                string errorMessage = UtilServer.ExtractException(e);
                CHelperTrace.LogSchedulerError(errorMessage);
                _eventLogService.WriteErrorInEventLog(UtilServer.GetSchedulerServiceName(), errorMessage);
            }
        }
    }
   
	/// <summary>
	/// Runs a data store extraction on the default configuration, gated by UseNewBusinessKeyLogic.
	/// Both Execute overloads do the same thing and ignore their range.
	/// </summary>
	[DefaultLifetimeScope(LifetimeScopeType.Transient)]
    [Obsolete("Scheduler 1.0 Implementation")]
    public class DataStoreRunner : IAsynchExecutionJobs
    {
        /// <summary>
        /// The job is one step: the run that Execute(drRange, updateFunction) reports.
        /// </summary>
        public int GetAmountOfWorkToDo()
        {
            return 1;
        }

        /// <summary>
        /// Runs as Execute(drRange) does, then reports the step to updateFunction (null: no report).
        /// </summary>
        public void Execute(IOperationalRange drRange, Action<PrireNor.Scheduler.Migrators.MigrationProgressUpdate> updateFunction)
        {
            Execute(drRange);
            updateFunction?.Invoke(new PrireNor.Scheduler.Migrators.MigrationProgressUpdate { CurrentTask = "Data store extraction" });
        }

        private readonly IExtractManager _extractManager;

        private IExtractFacade _extractFacade;
        
        public DataStoreRunner(IExtractManager extractManager)
        {
            _extractManager = extractManager;
        }

        public void Execute(IOperationalRange range)
        {
            if (!UseNewBusinessKeyLogic())
            {
                return;
            }
            // The facade is fetched again on every run and kept in _extractFacade. The default
            // configuration is passed as both arguments of ExtractData. Exceptions are not caught
            // here, so they reach the caller.
            _extractFacade = _extractManager.GetExtractFacade(Prirenor.DA.CConfiguration.DefaultConfiguration);
            _extractFacade.ExtractData(Prirenor.DA.CConfiguration.DefaultConfiguration, Prirenor.DA.CConfiguration.DefaultConfiguration);
        }

        public void Execute(TimeSpan startHour, TimeSpan endHour)
        {
            if (!UseNewBusinessKeyLogic())
            {
                return;
            }
            _extractFacade = _extractManager.GetExtractFacade(Prirenor.DA.CConfiguration.DefaultConfiguration);
            _extractFacade.ExtractData(Prirenor.DA.CConfiguration.DefaultConfiguration, Prirenor.DA.CConfiguration.DefaultConfiguration);
        }

        /// <summary>
        /// Both switches must be on. The inline data mart setting counts as on only for "true" in
        /// any letter case or "1"; a missing, blank or other value such as "yes" gives false.
        /// Example: "TRUE" with DataStoreEnabled true returns true, but "1" with DataStoreEnabled
        /// absent falls back to false and returns false.
        /// </summary>
        internal static bool UseNewBusinessKeyLogic()
        {
            var inlineDataMartConfigValue = Prirenor.Settings.CSettingsFactory.Settings["EnableInlineDataMartForAnalytics"];

            if (string.IsNullOrWhiteSpace(inlineDataMartConfigValue))
            {
                return false;
            }

            var inlineDataMartEnabled = inlineDataMartConfigValue.Equals("true", StringComparison.OrdinalIgnoreCase) || inlineDataMartConfigValue.Equals("1", StringComparison.OrdinalIgnoreCase);

            var dataStoreEnabled = Prirenor.Settings.CSettingsFactory.GetBoolean("DataStoreEnabled", false);

            return inlineDataMartEnabled && dataStoreEnabled;
        }
    }
	
	/// <summary>
	/// Deletes the data trigger execution log and then the running-job records through the injected
	/// data manager. Nothing is caught, so a failure in the first delete skips the second and
	/// propagates.
	/// </summary>
	[DefaultLifetimeScope(LifetimeScopeType.Transient)]
    [Obsolete("Scheduler 1.0 Implementation")]
    public class DataTriggerCleanUp : IAsynchExecutionJobs
    {
        /// <summary>
        /// Same cleanup as the other overload; the time range is not checked.
        /// </summary>
        public void Execute(IOperationalRange timeRanges)
        {
            _dataTriggerDataManager.DeleteDataTriggerExecutionLog();
            _dataTriggerDataManager.DeleteDataTriggerJobRunning();
        }

        /// <summary>
        /// The job is one step: the run that Execute(drRange, updateFunction) reports.
        /// </summary>
        public int GetAmountOfWorkToDo()
        {
            return 1;
        }

        /// <summary>
        /// Runs as Execute(drRange) does, then reports the step to updateFunction (null: no report).
        /// </summary>
        public void Execute(IOperationalRange drRange, Action<PrireNor.Scheduler.Migrators.MigrationProgressUpdate> updateFunction)
        {
            Execute(drRange);
            updateFunction?.Invoke(new PrireNor.Scheduler.Migrators.MigrationProgressUpdate { CurrentTask = "Clean data trigger logs" });
        }

        private readonly IDataTriggerDataManager _dataTriggerDataManager;

        public DataTriggerCleanUp(IDataTriggerDataManager dataTriggerDataManager)
        {
            _dataTriggerDataManager = dataTriggerDataManager;
        }

        public void Execute(TimeSpan startHour, TimeSpan endHour)
        {
            _dataTriggerDataManager.DeleteDataTriggerExecutionLog();
            _dataTriggerDataManager.DeleteDataTriggerJobRunning();
        }
    }
	
	/// <summary>
	/// Deletes case resources older than a cutoff twelve hours before now, given in Unix epoch
	/// milliseconds. Both overloads ignore their time arguments.
	/// </summary>
	[DefaultLifetimeScope(LifetimeScopeType.Transient)]
    [Obsolete("Scheduler 1.0 Implementation")]
    public class DeleteCaseResourcesJob : IAsynchExecutionJobs
    {        
        /// <summary>
        /// The job is one step: the run that Execute(drRange, updateFunction) reports.
        /// </summary>
        public int GetAmountOfWorkToDo()
        {
            return 1;
        }

        /// <summary>
        /// Runs as Execute(drRange) does, then reports the step to updateFunction (null: no report).
        /// </summary>
        public void Execute(IOperationalRange drRange, Action<PrireNor.Scheduler.Migrators.MigrationProgressUpdate> updateFunction)
        {
            Execute(drRange);
            updateFunction?.Invoke(new PrireNor.Scheduler.Migrators.MigrationProgressUpdate { CurrentTask = "Delete case resources" });
        }

        private readonly IEventLogService _eventLogService;

        public DeleteCaseResourcesJob(IEventLogService eventLogService)
        {            
            _eventLogService = eventLogService;
        }

        public void Execute(IOperationalRange range)
        {
            var dateFrom = GetCurrentTimeMinusTwelveHours();
            ExecuteDeleting(dateFrom);
        }

        public void Execute(TimeSpan startHour, TimeSpan endHour)
        {
            var dateFrom = GetCurrentTimeMinusTwelveHours();
            ExecuteDeleting(dateFrom);
        }

        /// <summary>
        /// Example: if UtcNow is 1970-01-02 00:00 UTC, minus 12 hours gives 1970-01-01 12:00, which
        /// is 43,200,000 ms after the epoch. ToUniversalTime leaves a Utc-kind value unchanged, so
        /// the result depends only on UtcNow.
        /// </summary>
        private long GetCurrentTimeMinusTwelveHours()
        {
            DateTime date1;
            DateTime currentDateTime = DateTime.UtcNow;
            currentDateTime = currentDateTime.AddHours(-12);
            DateTime date2 = currentDateTime.ToUniversalTime();
            date1 = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            return (long)(date2 - date1).TotalMilliseconds;
        }

        private void ExecuteDeleting(long dateFrom)
        {
            // A new DA object is made per run. Errors from DeleteCaseResources are logged to the
            // trace and the event log and swallowed, so Execute returns normally.
            var deleteCaseResourcesDA = new DeleteCaseResourcesDA();
            try
            {
                deleteCaseResourcesDA.DeleteCaseResources(dateFrom);
            }
            catch (Exception e)
            {
                string errorMessage = UtilServer.ExtractException(e);  
                CHelperTrace.LogSchedulerError(errorMessage);
                _eventLogService.WriteErrorInEventLog(UtilServer.GetSchedulerServiceName(), errorMessage);
            }
        }        
    }

    /// <summary>
    /// Refreshes the offline forms metadata cache through the injected manager, at most once per
    /// cached weekday and only when the UPDATE_FORMS_OFFLINE setting is "1".
    /// </summary>
    [DefaultLifetimeScope(LifetimeScopeType.Transient)]
    [Obsolete("Scheduler 1.0 Implementation")]
    public class CAsynchUpdateOfflineFormsImpl : IAsynchExecutionJobs
    {
        /// <summary>
        /// The job is one step: the run that Execute(drRange, updateFunction) reports.
        /// </summary>
        public int GetAmountOfWorkToDo()
        {
            return 1;
        }

        /// <summary>
        /// Runs as Execute(drRange) does, then reports the step to updateFunction (null: no report).
        /// </summary>
        public void Execute(IOperationalRange drRange, Action<PrireNor.Scheduler.Migrators.MigrationProgressUpdate> updateFunction)
        {
            Execute(drRange);
            updateFunction?.Invoke(new PrireNor.Scheduler.Migrators.MigrationProgressUpdate { CurrentTask = "Update offline forms metadata cache" });
        }

        /// <summary>
        /// Read once when the type is initialised, so later changes to the setting are not seen by
        /// this field. Only the exact string "1" turns it on.
        /// </summary>
        public static bool UPDATE_FORMS_OFFLINE = Prirenor.Settings.CSettingsFactory.Settings["UPDATE_FORMS_OFFLINE"] == "1";
        private IOfflineFormsManager _offlineFormsManager;

        public CAsynchUpdateOfflineFormsImpl(IOfflineFormsManager offlineFormsManager)
        {
            _offlineFormsManager = offlineFormsManager;
        }

        public void Execute(IOperationalRange range)
        {
            UpdateOfflineForms();
        }

        public void Execute(TimeSpan startHour, TimeSpan endHour)
        {
            UpdateOfflineForms();
        }

        /// <summary>
        /// Updates the metadata cache of the offline capable forms once a day, when enabled.
        /// </summary>
        private void UpdateOfflineForms()
        {
            if (UPDATE_FORMS_OFFLINE)
            {
                // The job type name is the cache key. The day is registered before the update
                // runs, so if UpdateOfflineFormsMetadataCache throws, the job already counts as
                // run and later calls on the same weekday skip the update.
                if (!AsyncExecutionJobUtil.IsRegisterExecutionDayJOB(EAsynchJobType.UploadOfflineForms.ToString()))
                {
                    AsyncExecutionJobUtil.RegisterExecutionDayJOB(EAsynchJobType.UploadOfflineForms.ToString());
                    _offlineFormsManager.UpdateOfflineFormsMetadataCache();
                }
            }
        }
    }
	
	/// <summary>
	/// Writes an event log warning for each sequence whose stored value exceeds WARN_VALUE_LIMIT.
	/// The single instance and the last run time are static.
	/// </summary>
	internal class ReachingKeyLimit
    {
		
		private const string BAGENERATORTABLE = "BAGENERATORTABLE";
        private const string SEQUENCE_NAME = "SequenceName";
		private const int WARN_VALUE_LIMIT = 1503238552;
		private const string S_SQL = " SELECT SequenceName FROM BAGENERATORTABLE WHERE SequenceValue > @warnValueLimit ";
		private const string WARN_MESSAGE = "The entity [{0}] is close to run out of ids, please upgrade to BigInt if you haven't done it yet!";
        private static ReachingKeyLimit instance;
        /// <summary>
        /// Starts at DateTime.MinValue, whose date never equals today's, so the first Execute
        /// always queries.
        /// </summary>
        private static DateTime lastExecution;

        private ReachingKeyLimit()
        {
        }
        
        public static ReachingKeyLimit GetInstance()
        {
            if(instance == null)
            {
                instance = new ReachingKeyLimit();
            }
            return instance;
        }

        /// <summary>
        /// lastExecution is set only after the query, so a throw from GetReachingLimitTables leaves
        /// it unchanged and the next call queries again. Example: calls at 23:50 and at 00:10 the
        /// next day have different dates, so both query; of two calls on the same day, only the
        /// first queries.
        /// </summary>
        public void Execute(IEventLogService eventLogService)
        {
            DateTime actualExecution = DateTime.Now;
            if(shouldFindTablesToWarn(actualExecution))
            {
                GetReachingLimitTables().ForEach(table => {WriteWarn(eventLogService, table);});
            }
            lastExecution = actualExecution;
        }
        
        private static void WriteWarn(IEventLogService eventLogService, string table) 
        {
			eventLogService.WriteErrorInEventLog(string.Format(WARN_MESSAGE, table), System.Diagnostics.EventLogEntryType.Warning);
		}

        private bool shouldFindTablesToWarn(DateTime actualExecution)
        {
            // Compares only the date part of local time; the time of day is ignored.
            return !lastExecution.Date.Equals(actualExecution.Date);
        }

        public List<string> GetReachingLimitTables()
        {
            List<string> reachingTables = new List<string>();
            Prirenor.DA.IDataProvider provider = null;
            try
            {
                provider = Prirenor.DA.CDataServiceFactory.getDatabaseFactory().createDataProvider(Prirenor.DA.CConfiguration.DefaultConfiguration);
                // The limit is bound as a 4-byte Int parameter of the query.
                provider.AddParameter("@warnValueLimit", Prirenor.DA.Defs.EDataType.Int, 4, WARN_VALUE_LIMIT);
                // The result table is named BAGENERATORTABLE so the loop can look it up by that
                // name. Each SequenceName is cast to string, so a database null would throw and be
                // wrapped below.
                var result = provider.RunQuery(S_SQL, BAGENERATORTABLE);
                foreach(System.Data.DataRow row in result.Tables[BAGENERATORTABLE].Rows)
                {
                    reachingTables.Add((string)row[SEQUENCE_NAME]);
                }
                return reachingTables;
            }
            catch (Exception e)
            {
                // Any failure, including one from creating the provider, is rethrown as
                // CSchedulerException with the original as the inner exception. The finally block
                // still disposes the provider if it was created.
                throw new CSchedulerException(BaseApplicationException.ENumberError.E_GETSCHEDULER_ASYNCHTRIGGER_ERROR,
                    "Could not find Time Range", e);
            }
            finally
            {
                provider?.Dispose();
            }
        }
    }
}
