/*
 * Writes entries to the Windows event log through WindowsEventLog.Write. When a write throws, it
 * retries through a fallback chain of source names: eventName plus GetProjectName(), then
 * eventName alone, then "Prirenor". The methods that take an entry type keep the requested type
 * only on the first attempt and use Error on every fallback. A Polly policy waits 200 ms before
 * each retry, and ExecuteAndCapture returns a result instead of rethrowing, so a failed write
 * never reaches the caller. The sync overloads that take only a logEntry run in the background,
 * and the async overloads return a Task.
 */
using Prirenor.Injection.Attributes;

namespace Prirenor.UtilCommon.Logger.EventLog
{
    using Polly;
    using System;
    using System.Diagnostics;
    using System.Threading.Tasks;

    [DefaultLifetimeScope(Injection.Attributes.LifetimeScopeType.LifetimeScoped) ]
	internal class EventLogOnPremise : EventLogBase, IEventLog
    {
        /// <summary>
        /// The last source in every fallback chain, and the event name passed on by the overloads
        /// that take only a logEntry.
        /// </summary>
        private const string Prirenor = "Prirenor";
        /// <summary>
        /// This fixed delay is the same before every retry, because the duration lambdas ignore the
        /// retry number.
        /// </summary>
        private readonly int _sleepDuration = 200;

        public EventLogOnPremise(IConfigurationManagerTraces configurationManager)
            : base(configurationManager)
        {
        }

        #region Sync implementation
        /// <summary>
        /// The work is queued with Task.Run and the task is never observed, so this method returns
        /// at once. The first source tried is "Prirenor" plus GetProjectName().
        /// </summary>
        public void WriteErrorInEventLog(string logEntry)
        {
            Task.Run(() => WriteErrorInEventLog(Prirenor, logEntry));
        }

        /// <summary>
        /// Sends the entry to WriteEntryServiceInEventLog with "Prirenor" as the service name, so
        /// the caller's type is used only on the first attempt.
        /// </summary>
        public void WriteErrorInEventLog(string logEntry, EventLogEntryType entryType)
        {
            Task.Run(() => WriteEntryServiceInEventLog(Prirenor, logEntry, entryType));
        }

        public void WriteErrorInEventLog(string eventName, string logEntry)
        {
            // Source names in fallback order. For example, with eventName "Sync" and
            // GetProjectName() returning "Sales", the sources tried are "SyncSales", then "Sync",
            // then "Prirenor".
            Func<string>[] eventNames =
            {
                () => eventName + GetProjectName(),
                () => eventName,
                () => Prirenor
            };

            // The onRetry closure captures this index and the current source name, so each retry
            // moves on to the next name before the write runs again.
            int attempt = 0;
            string current = eventNames[attempt]();
            // The policy handles any Exception thrown by the write. A retry happens only when
            // WindowsEventLog.Write itself throws. The PolicyResult is discarded.
            Policy
                .Handle<Exception>()
                .WaitAndRetry(3, retriesretryAttempt => TimeSpan.FromMilliseconds(_sleepDuration),
                    (exception, calculatedWaitDuration) =>
                    {
                        // onRetry runs after a failed attempt and before the next one, so the next
                        // run of the write lambda reads the updated name.
                        attempt++;
                        current = eventNames[attempt]();
                    })
                .ExecuteAndCapture(() =>
                {
                    // Reads current when it runs, not when the lambda is created, which is how a
                    // retry picks up the next source.
                    WindowsEventLog.Write(current, logEntry, EventLogEntryType.Error);
                });
        }

        /// <summary>
        /// Starts with an Information entry; the fallback attempts write Error entries instead.
        /// </summary>
        public void WriteInformationInEventLog(string eventName, string logEntry)
        {
            Func<string>[] eventNames =
            {
                () => eventName + GetProjectName(),
                () => eventName,
                () => Prirenor
            };
            // These entry types line up with eventNames by index: the same attempt number selects
            // both.
            Func<EventLogEntryType>[] entryTypes =
            {
                () => EventLogEntryType.Information,
                () => EventLogEntryType.Error,
                () => EventLogEntryType.Error
            };

            int attempt = 0;
            string currentevent = eventNames[attempt]();
            EventLogEntryType currentType = entryTypes[attempt]();
            Policy
                .Handle<Exception>()
                .WaitAndRetry(3, retriesretryAttempt => TimeSpan.FromMilliseconds(_sleepDuration),
                    (exception, calculatedWaitDuration) =>
                    {
                        attempt++;
                        currentevent = eventNames[attempt]();
                        currentType = entryTypes[attempt]();
                    })
                .ExecuteAndCapture(() =>
                {
                    WindowsEventLog.Write(currentevent, logEntry, currentType);
                });
        }

        /// <summary>
        /// Same chain as above, except that the first attempt uses the caller's entryType.
        /// </summary>
        public void WriteEntryServiceInEventLog(string serviceName, string logEntry, EventLogEntryType entryType)
        {
            Func<string>[] eventNames =
            {
                () => serviceName + GetProjectName(),
                () => serviceName,
                () => Prirenor
            };
            Func<EventLogEntryType>[] entryTypes =
            {
                () => entryType,
                () => EventLogEntryType.Error,
                () => EventLogEntryType.Error
            };

            int attempt = 0;
            string currentevent = eventNames[attempt]();
            EventLogEntryType currentType = entryTypes[attempt]();
            Policy
                .Handle<Exception>()
                .WaitAndRetry(3, retriesretryAttempt => TimeSpan.FromMilliseconds(_sleepDuration),
                    (exception, calculatedWaitDuration) =>
                    {
                        attempt++;
                        currentevent = eventNames[attempt]();
                        currentType = entryTypes[attempt]();
                    })
                .ExecuteAndCapture(() =>
                {
                    WindowsEventLog.Write(currentevent, logEntry, currentType);
                });
        }
        #endregion

        #region Async implementation
        /// <summary>
        /// The returned task finishes only when the sync retry loop ends, including its blocking
        /// 200 ms waits.
        /// </summary>
        public Task WriteErrorInEventLogAsync(string logEntry)
        {
            return Task.Run(() => WriteErrorInEventLog(Prirenor, logEntry));
        }

        /// <summary>
        /// Runs the sync WriteEntryServiceInEventLog with "Prirenor" on a pool thread and returns
        /// that task.
        /// </summary>
        public Task WriteErrorInEventLogAsync(string logEntry, EventLogEntryType entryType)
        {
            return Task.Run(() => WriteEntryServiceInEventLog(Prirenor, logEntry, entryType));
        }

        /// <summary>
        /// Async form of the chain: WaitAndRetryAsync waits without blocking a thread, and each
        /// attempt runs the write on a pool thread.
        /// </summary>
        public Task WriteErrorInEventLogAsync(string eventName, string logEntry)
        {
            Func<string>[] eventNames =
            {
                () => eventName + GetProjectName(),
                () => eventName,
                () => Prirenor
            };

            int attempt = 0;
            string current = eventNames[attempt]();
            // The Task<PolicyResult> is returned as a plain Task, so a write that fails after the
            // retries completes the task normally instead of faulting it.
            return Policy
                .Handle<Exception>()
                .WaitAndRetryAsync(3, retriesretryAttempt => TimeSpan.FromMilliseconds(_sleepDuration),
                    (exception, calculatedWaitDuration) =>
                    {
                        attempt++;
                        current = eventNames[attempt]();
                    })
                .ExecuteAndCaptureAsync(() => Task.Run(() =>
                {
                    WindowsEventLog.Write(current, logEntry, EventLogEntryType.Error);
                }));
        }

        public Task WriteInformationInEventLogAsync(string eventName, string logEntry)
        {
            Func<string>[] eventNames =
            {
                () => eventName + GetProjectName(),
                () => eventName,
                () => Prirenor
            };
            Func<EventLogEntryType>[] entryTypes =
            {
                () => EventLogEntryType.Information,
                () => EventLogEntryType.Error,
                () => EventLogEntryType.Error
            };

            int attempt = 0;
            string currentevent = eventNames[attempt]();
            EventLogEntryType currentType = entryTypes[attempt]();
            return Policy
                .Handle<Exception>()
                .WaitAndRetryAsync(3, retriesretryAttempt => TimeSpan.FromMilliseconds(_sleepDuration),
                    (exception, calculatedWaitDuration) =>
                    {
                        attempt++;
                        currentevent = eventNames[attempt]();
                        currentType = entryTypes[attempt]();
                    })
                .ExecuteAndCaptureAsync(() => Task.Run(() =>
                {
                    WindowsEventLog.Write(currentevent, logEntry, currentType);
                }));
        }

        /// <summary>
        /// EventLogRunCloud awaits this overload to keep its local copy of each entry.
        /// </summary>
        public Task WriteEntryServiceInEventLogAsync(string serviceName, string logEntry, EventLogEntryType entryType)
        {
            Func<string>[] eventNames =
            {
                () => serviceName + GetProjectName(),
                () => serviceName,
                () => Prirenor
            };
            Func<EventLogEntryType>[] entryTypes =
            {
                () => entryType,
                () => EventLogEntryType.Error,
                () => EventLogEntryType.Error
            };

            int attempt = 0;
            string currentevent = eventNames[attempt]();
            EventLogEntryType currentType = entryTypes[attempt]();
            return Policy
                .Handle<Exception>()
                .WaitAndRetryAsync(3, retriesretryAttempt => TimeSpan.FromMilliseconds(_sleepDuration),
                    (exception, calculatedWaitDuration) =>
                    {
                        attempt++;
                        currentevent = eventNames[attempt]();
                        currentType = entryTypes[attempt]();
                    })
                .ExecuteAndCaptureAsync(() => Task.Run(() =>
                {
                    WindowsEventLog.Write(currentevent, logEntry, currentType);
                }));
        }
        #endregion
    }
}
