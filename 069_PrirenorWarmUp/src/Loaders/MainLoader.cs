/*
 * Drives the warm-up by resolving every active loader through the factory. Load takes the
 * sequential route: a static guard stops reentry, and ExecuteLoad runs LoadAll either inline or on
 * a background thread, depending on the PrirenorLoaderAsync setting. SelectiveLoad then calls each
 * loader's blocking Load while counting progress. LoadAsync instead starts the non-synchronous
 * loaders first, then runs the synchronous ones, and returns a task for the retained ones. Status
 * reads the static flag and counter, which all MainLoader instances share.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using System.Web;

using Prirenor.Injection.Attributes;
using Prirenor.Injection.ServiceLocator;
using Prirenor.Settings;
using Prirenor.UtilCommon.Logger.EventLogCore;
using Prirenor.WarmUp.Loaders.Factory;
using Prirenor.WarmUp.Status;

namespace Prirenor.WarmUp.Loaders
{
    [DefaultLifetimeScope(LifetimeScopeType.InstancePerDependency)]
    public class MainLoader : ILoader
    {
        private const string DEFAULT_EVENT_LOG_SERVICE_NAME = "PrireNor";

        private const string START_EVENT_LOG_MESSAGE = "STARTING Prirenor Application Load";

        private const string ERROR_EVENT_LOG_MESSAGE = "ERROR Prirenor Application Load:\n";

        private const string END_EVENT_LOG_MESSAGE = "END Prirenor Application Load";

        /// <summary>
        /// Static, so only one Load runs at a time across all instances; it is cleared only in
        /// SelectiveLoad's finally.
        /// </summary>
        private static bool isLoading = false;

        /// <summary>
        /// Read once per process; app setting PrirenorLoaderAsync, default false.
        /// </summary>
        private static readonly bool PRIRENOR_LOADER_ASYNC = CAppSettingsExtensions.GetBoolean(CSettingsFactory.Settings, "PrirenorLoaderAsync", false);

        /// <summary>
        /// Reset to 0 at the start of each SelectiveLoad pass and raised after each loader's Load
        /// returns.
        /// </summary>
        private static int processedLoadersCount = 0;
        
        private ILoadersFactory _factory;
        
        public MainLoader(ILoadersFactory factory)
        {
            _factory = factory;
        }
        
        public ELoadingType LoadingType => ELoadingType.Syncronous;

        public Task LoadAsync(HttpServerUtility Server)
        {
            List<Task> tasks = new List<Task>();

            GlobalLazyComponentForLegacyCode<IEventLogService>.Service.WriteEntryServiceInEventLog(DEFAULT_EVENT_LOG_SERVICE_NAME, START_EVENT_LOG_MESSAGE, EventLogEntryType.Information);
            
            try
            {
                List<string> loaders = LoaderType.AllActiveLoaders();
                
                List<ILoader> SyncronousLoaders = new List<ILoader>();

                List<ILoader> RetainableLoaders = new List<ILoader>();

                // With the current active list, Configuration and UploadMaxFileSetting are
                // synchronous, while Multilanguage, WFES and SOA go to the retained list.
                foreach (string loader in loaders)
                {
                    ILoader LoaderInstance = _factory.GetInstance(loader);

                    if (LoaderInstance.LoadingType == ELoadingType.Syncronous)
                    {
                        SyncronousLoaders.Add(LoaderInstance);
                    }
                    else
                    {
                        RetainableLoaders.Add(LoaderInstance);
                    }
                }

                // Started first so their tasks run while the synchronous loaders below block; a
                // FireAndForget loader contributes an already completed task, so WhenAll waits
                // only on WFES and SOA.
                foreach (ILoader loader in RetainableLoaders)
                {
                    tasks.Add(loader.LoadAsync(Server));
                }
                
                foreach (ILoader loader in SyncronousLoaders)
                {
                    // Blocks inside the loader until its DoLoad finishes; the returned task is
                    // already complete and is not needed.
                    loader.LoadAsync(Server);
                }
                
                return Task.WhenAll(tasks);
            }
            catch (Exception ex)
            {
                // A failure from resolution or from a synchronous loader is logged and turned into
                // a completed task, while tasks already started keep running.
                GlobalLazyComponentForLegacyCode<IEventLogService>.Service.WriteEntryServiceInEventLog(DEFAULT_EVENT_LOG_SERVICE_NAME, ERROR_EVENT_LOG_MESSAGE + ex.Message, EventLogEntryType.Error);

                return Task.CompletedTask;
            }
        }

        public void Load(HttpServerUtility Server)
        {
            if (isLoading)
            {
                return;
            }

            isLoading = true;

            // The loader list is null because LoadAll reads the active list itself.
            ExecuteLoad(Server, null, LoadAll);
        }

        public LoaderStatus Status()
        {
            return new LoaderStatus
            {
                IsLoading = isLoading,
                Progress = GetProgress(LoaderType.AllActiveLoaders().Count, processedLoadersCount),
            };
        }

        /// <summary>
        /// Gets an approximation of the progress of the loader as a percentage
        /// (ex. 2 of 3 loaders processed: 2 x 100 = 200; 200 / 3 = 66) 66%
        /// </summary>
        /// <param name="loadersSize">All the active loaders</param>
        /// <param name="processedLoaders">Already executed loaders</param>
        /// <returns></returns>
        private double GetProgress(int loadersSize, int processedLoaders)
        {
            // Integer arithmetic: 3 of 5 gives 300 / 5 = 60, and 1 of 3 gives 100 / 3 = 33,
            // truncated before the conversion to double.
            return (processedLoaders * 100) / loadersSize;
        }

        private void ExecuteLoad(HttpServerUtility Server, List<string> loaders, Func<HttpServerUtility, List<string>, bool> execution)
        {
            GlobalLazyComponentForLegacyCode<IEventLogService>.Service.WriteEntryServiceInEventLog(DEFAULT_EVENT_LOG_SERVICE_NAME, START_EVENT_LOG_MESSAGE, EventLogEntryType.Information);
            
            // In async mode Load returns at once and the flag stays true until the thread
            // finishes; exceptions thrown there are logged, while in inline mode they propagate to
            // Load's caller.
            if (PRIRENOR_LOADER_ASYNC)
            {
                ThreadStart thStart = () =>
                {
                    try
                    {
                        execution(Server, loaders);
                    }
                    catch (Exception ex)
                    {
                        GlobalLazyComponentForLegacyCode<IEventLogService>.Service.WriteEntryServiceInEventLog(DEFAULT_EVENT_LOG_SERVICE_NAME, ERROR_EVENT_LOG_MESSAGE + ex.Message, EventLogEntryType.Error);
                    }
                };

                // A background thread does not keep the process alive if the process shuts down
                // mid-load.
                Thread th = new Thread(thStart)
                {
                    IsBackground = true,
                };

                try
                {
                    th.Start();
                }
                catch (Exception ex)
                {
                    GlobalLazyComponentForLegacyCode<IEventLogService>.Service.WriteEntryServiceInEventLog(DEFAULT_EVENT_LOG_SERVICE_NAME, ERROR_EVENT_LOG_MESSAGE + ex.Message, EventLogEntryType.Error);

                    th.Abort();
                }
            }
            else
            {
                execution(Server, loaders);
            }
        }

        private bool LoadAll(HttpServerUtility Server, List<string> loaders)
        {
            return SelectiveLoad(Server, LoaderType.AllActiveLoaders());
        }

        private bool SelectiveLoad(HttpServerUtility Server, List<string> loaders)
        {
            try
            {
                processedLoadersCount = 0;

                foreach (var loader in loaders)
                {
                    // A throwing loader ends the loop, so later loaders are skipped and the
                    // counter stops at those already done; FireAndForget loaders count as soon as
                    // their work has been started.
                    _factory.GetInstance(loader).Load(Server);
                    processedLoadersCount++;
                }

                return true;
            }
            finally
            {
                isLoading = false;

                GlobalLazyComponentForLegacyCode<IEventLogService>.Service.WriteEntryServiceInEventLog(DEFAULT_EVENT_LOG_SERVICE_NAME, END_EVENT_LOG_MESSAGE, EventLogEntryType.Information);
            }
        }
    }
}
