/*
 * Coordinates registration and retrieval of synchronized tasks and supplies the retry helpers that
 * SynchAgentService also uses. RegisterTask serializes registration under an application lock,
 * delegates the database work to a shared SynchAgentService and caches the resulting task info.
 * GetWorkItem reloads the case with an admin credential to reach the work item. The two
 * ExecuteRetryPolicy overloads differ: the Action form gives up silently and never waits, while
 * the generic form sleeps between attempts and throws once retries run out or a filter matches.
 * Failures go to the event log under the scheduler service name.
 */
using System;
using TimeZone = PrireNor.Globalization.TimeZone.CTimeZoneManager;
using PrireNor.Defs;
using PrireNor.Web.Interfaces.Scheduler;
using Prirenor.UtilCommon.Logger.EventLogCore;
using Prirenor.Injection;
using Prirenor.DA;
using PrireNor.Authentication;
using PrireNor.Authentication.Service;
using Prirenor.Diagnostics;
using Prirenor.UtilCommon.Scheduler.Enum;
using PrireNor.WFES.ExceptionManagement.WFE;
using PrireNor.WFES.DA;
using System.Collections.Generic;
using PrireNor.Cache;
using Prirenor.Metadata.Interfaces;
using Prirenor.Metadata;
using System.Data.SqlTypes;
using System.Threading;
using ServiceLocator = Prirenor.Injection.ServiceLocator;
using EAsynchWorkitemState = Prirenor.UtilCommon.Scheduler.Enum.EAsynchWorkitemState;

namespace PrireNor.WFES.WFE
{
    internal class SynchronizationHelper
    {
        #region private static attributes

        private static readonly SynchAgentService _syncAgentService = new SynchAgentService();

        #endregion

        #region public delegates

        public delegate string LockNameBuilder(CWorkItem workitem);
        
        #endregion

        #region internal methods
        
        /// <summary>
        /// Register the task
        /// </summary>
        public SingletonTaskInfo RegisterTask(CWorkItem workitem, LockNameBuilder lockNameBuilder)
        {
            // The caller-supplied builder decides the lock name, so work items that map to the
            // same name register one at a time. The lock is released when the using block ends,
            // after the task has been cached.
            string taskGuid = lockNameBuilder(workitem);
            
            using(AppLockManager.GetAppLockManager(CConfiguration.DefaultConfiguration.ProviderType).GetLock(taskGuid))
            {
                var singletonTask = _syncAgentService.Register(workitem);
                // Insert the task in the cache
                CCacheManager.OperationCache.Add("SYNTRN", "tasks", new List<SingletonTaskInfo>() { singletonTask });
                return singletonTask;
            }
        }

        public CWorkItem GetWorkItem(SingletonTaskInfo task)
        {

            var worksService = ServiceLocator.GlobalLazyComponentForLegacyCode<IAuthenticationService>.Service;
            var admonUser = worksService.LoadAdmonCredential() as CCredential;
            // Allows up to four attempts with 4-second sleeps. A failure matching the
            // not-existing-process predicate is rethrown at once. Other failures raise
            // curRetryCount until it exceeds 3, and then a ProcessException carries the warning
            // message.
            var process = ExecuteRetryPolicy(() => CProcessManager.getProcessInstance(admonUser, (int)task.IdCase, true),
                                             retryCount: 3,
                                             warningMsg: "It is not possible to load the requested activity at the moment. Try again later, please.",
                                             retryInterval: 4000,
                                             throwWhen: CProcessManager.NotExistProcessError786());
            return CWorkItemManager.getWorkItemById(process, (int)task.IdWorkitem, false);
        }

        /// <summary>
        /// Creates a unique asynchronous work item for one activity
        /// </summary>
        /// <param name="idCase">The case identifier</param>
        /// <param name="idWorkitem">The work item identifier</param>
        /// <param name="idTask">The activity identifier</param>
        /// <returns>If the creation of the asynchronous work item is successful</returns>
        public bool CreateAsynchTask(long idCase, long idWorkitem, int idTask)
        {
            try
            {
                var _cProcess = new CProcessDA();
                var _workItemDA = new CWorkItemManagerDA();
                // A non-positive id means no valid work item was found, so no asynchronous work
                // item is created.
                var idValidWi = _workItemDA.GetFirstValidWorkItemById(idCase, idTask, idWorkitem);
                if (idValidWi > 0)
                {
                    _cProcess.createUniqueAsynchWorkitem(idValidWi, idTask, idCase, EAsynchWorkitemState.Ready);
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                // Any failure, including one in the lookup, is logged and reported as false rather
                // than thrown.
                RegisterEventLog(ex);
                return false;
            }
        }
        #endregion

        #region Retry policy
        public static void ExecuteRetryPolicy(Action function, int? retryAmount = null)
        {
            bool tryAgain = false;
            var retryCount = (retryAmount ?? int.MaxValue);
            do
            {
                tryAgain = false;
                try
                {
                    function.Invoke();
                }
                catch (Exception ex)
                {
                    RegisterEventLog(ex);
                    retryCount--;
                    // With retryAmount null the counter is ignored and a failing action is retried
                    // forever, with no delay between attempts. With retryAmount 3, failures take
                    // the counter to 2, 1 and 0, so the third failure ends the loop and the method
                    // returns normally without signalling the error.
                    tryAgain = retryAmount == null || retryCount > 0;
                }
            } while (tryAgain);
        }
        #endregion

        #region Singleton Task
        public static T ExecuteRetryPolicy<T>(Func<T> function, int? retryCount = null, string warningMsg = "", int retryInterval = 1000, Predicate<Exception> throwWhen = null)
        {
            var curRetryCount = 0;
            var result = default(T);
            do
            {
                try
                {
                    result = function.Invoke();
                    // curRetryCount counts the failed attempts before this success, so the warning
                    // is logged only when at least one retry happened.
                    if (curRetryCount > 0)
                    {
                        RegisterWarningEventLog(String.Format("Prirenor: Retry policy executed (Attempt number {0}) - {1}", curRetryCount.ToString(), warningMsg));
                    }
                    break;
                }
                catch (Exception ex)
                {
                    //If exception filter says NOT to retry it will throw no matter count
                    if (throwWhen != null && throwWhen(ex))
                        throw;

                    curRetryCount++;
                    // A null retryCount makes this lifted comparison false, so retries never stop
                    // unless throwWhen matches; retryCount 2 allows three attempts.
                    if (curRetryCount > retryCount)
                    {
                        throw new ProcessException(BaseApplicationException.ENumberError.EgeneralDatabase, warningMsg.Length > 0 ? warningMsg : ex.Message);
                    }
                }

                // Reached only after a caught failure, since success breaks out of the loop;
                // retryInterval is in milliseconds, as Thread.Sleep takes it.
                Thread.Sleep(retryInterval);
            } while (true);

            return result;
        }

        /// <summary>
        /// Registers the event log.
        /// </summary>
        /// <param name='ex'>
        /// The exception.
        /// </param>
        public static void RegisterEventLog(Exception ex)
        {
            var message = UtilServer.ExtractException(ex);
            ServiceLocator.GlobalLazyComponentForLegacyCode<IEventLogService>.Service.WriteErrorInEventLog(UtilServer.GetSchedulerServiceName(), message);
        }

        /// <summary>
        /// Registers the event log.
        /// </summary>
        /// <param name='warning'>
        /// The warning message.
        /// </param>
        public static void RegisterWarningEventLog(string warning)
        {
            // Written as an information entry, though the method's name says warning.
            ServiceLocator.GlobalLazyComponentForLegacyCode<IEventLogService>.Service.WriteInformationInEventLog(UtilServer.GetSchedulerServiceName(), warning);
        }
        #endregion
    }
}
