using System;
using System.Diagnostics;
using System.Threading;
using Prirenor.Injection;
using ServiceLocator = Prirenor.Injection.ServiceLocator;
using Prirenor.UtilCommon.Logger.EventLogCore;

namespace PrireNor.Cache
{
    public class CDBSyncCacheUtil
    {
        private const int SYNCCACHE_DEFAULT_TIME = 30;

        /// <summary>
        /// While true, SyncRemoteCache in the global manager reports false so synchronisation does
        /// not trigger remote clearing.
        /// </summary>
        public static bool SYNCHRONIZING = false;

        public static void run()
        {
            try
            {
                // Any exception from a check other than an interrupt is logged and the loop carries
                // on with the next check.
                while (true)
                {
                    // Sleeps first, so the first check is 30 seconds after start.
                    Thread.Sleep(SYNCCACHE_DEFAULT_TIME * 1000);
                    try
                    {
                        CCacheManager.CheckCacheSynchronization();
                    }
                    catch (ThreadInterruptedException)
                    {
                        throw;
                    }
                    catch (Exception ex)
                    {
                        SafeEventLog(ex);
                    }
                }
            }
            catch (ThreadInterruptedException)
            {
                // just leave the thread execution
            }
            catch (Exception ex)
            {
                SafeEventLog(ex);
            }
        }

        private static void SafeEventLog(Exception mainException)
        {
            // NullReferenceExceptions thrown inside the dependency injector are dropped silently
            // rather than logged.
            if (IsInjectionFailException(mainException))
            {
                // Most likely BDK web-site is applying and injection is unavailable
                return;
            }

            string mainMessage = "Got error: " + mainException.Message + ", during cache synchronization attempt.\n" + mainException.StackTrace;
            try
            {
                // If the injected log service fails, both errors are written directly to the event
                // log under the "Prirenor" source; if that fails too, nothing is reported.
                ServiceLocator.GlobalLazyComponentForLegacyCode<IEventLogService>.Service.WriteErrorInEventLog(mainMessage);
            }
            catch (Exception ex)
            {
                string secondaryMessage = "In addition, got error " + ex.Message + " when trying to write at the Event Log\n" + ex.StackTrace;
                try
                {
                    EventLog.WriteEntry("Prirenor", mainMessage + "\n\n" + secondaryMessage);
                }
                catch (Exception)
                {
                }
            }
        }

        private static bool IsInjectionFailException(Exception exception)
        {
            return exception is NullReferenceException &&
                   exception.StackTrace.IndexOf("DependencyInjector", StringComparison.InvariantCultureIgnoreCase) >= 0;
        }
    }
}
