/*
 * Writes entries to the local Windows event log through EventLogUtilCommons and wraps each write
 * in a Polly retry policy. Each retrying method builds a short list of fallback source names, and
 * the information and service variants also build a matching list of entry types. An exception
 * from a write runs the retry callback, which advances a shared attempt counter and swaps in the
 * next source and type before the next try. The single-argument and entry-type sync overloads run
 * on the thread pool and return at once, while the async overloads return the policy's task.
 */
using PrireNor.Commons.Logger.EventLogCore;
using Polly;
using System;
using System.Diagnostics;
using System.Threading.Tasks;

namespace PrireNor.Commons.Logger.EventLog
{
    internal class EventLogRelational : EventLogBase, IEventLog
    {
        /// <summary>
        /// Fixed source name, used both as the default event name and as the last fallback.
        /// </summary>
        private const string Prirenor = "Prirenor";
        /// <summary>
        /// Each retry waits this long, so three retries add up to 600 ms of waiting.
        /// </summary>
        private readonly int _sleepDuration = 200;

        public EventLogRelational(IConfigurationManagerTraces configurationManager):base(configurationManager)
        {
        }

        public void WriteErrorInEventLog(string logEntry)
        {
            // This is fire-and-forget: the task is not awaited, so the caller returns before the
            // write and never sees its outcome. The event name is the fixed Prirenor source.
            Task.Run(() => WriteErrorInEventLog(Prirenor,logEntry));
        }
        public void WriteErrorInEventLog(string logEntry, EventLogEntryType entryType)
        {
            // Uses the same fire-and-forget pattern but routes through the service overload, so
            // the caller's entry type is kept on the first try.
            Task.Run(() => WriteEntryServiceInEventLog(Prirenor, logEntry,entryType));
        }

        /// <summary>
        /// Source names tried in order: name with project suffix, plain name, then the fixed
        /// "Prirenor".
        /// </summary>
        public void WriteErrorInEventLog(string eventName, string logEntry)
        {
            // Example with ProjectName "Billing" and eventName "Sync": the candidates are
            // "Sync/Billing", then "Sync", then "Prirenor".
            Func<string>[] eventNames = {
                () => eventName + GetProjectName(),
                () => eventName,
                () => Prirenor
            };

            var attempt = 0;
            // The first candidate is evaluated before the policy runs; later ones are evaluated
            // only when a retry happens.
            string current = eventNames[attempt]();

            // Handles any exception, waits 200 ms between tries and allows up to three retries
            // after the first try.
            var policy = Policy
                .Handle<Exception>()
                .WaitAndRetry(
                    3,
                    retriesretryAttempt => TimeSpan.FromMilliseconds(_sleepDuration),
                    (exception, calculatedWaitDuration) =>
                    {
                        attempt++;
                        // The write lambda closes over this variable rather than its value, so
                        // reassigning it changes the source used on the next run.
                        current = eventNames[attempt]();
                    });

            // ExecuteAndCapture returns the outcome as a PolicyResult instead of throwing. The
            // result is discarded, so a final failure stays inside this method.
            policy.ExecuteAndCapture(() =>
            {
                EventLogUtilCommons.Write(current, logEntry, EventLogEntryType.Error);
            });
        }

        public void WriteInformationInEventLog(string eventName, string logEntry)
        {
            Func<string>[] eventNames = {
                () => eventName + GetProjectName(),
                () => eventName,
                () => Prirenor
            };

            // Indexed in step with eventNames: the first try logs as Information, and the later
            // tries log as Error.
            Func<EventLogEntryType>[] entryTypes = {
                () => EventLogEntryType.Information,
                () => EventLogEntryType.Error,
                () => EventLogEntryType.Error
            };

            var attempt = 0;
            string currentevent = eventNames[attempt]();
            // Both lists are indexed by the same attempt counter, so the name and the type change
            // together.
            EventLogEntryType currentType = entryTypes[attempt]();

            var policy = Policy
                .Handle<Exception>()
                .WaitAndRetry(
                    3,
                    retriesretryAttempt => TimeSpan.FromMilliseconds(_sleepDuration),
                    (exception, calculatedWaitDuration) =>
                    {
                        attempt++;
                        currentevent = eventNames[attempt]();
                        currentType = entryTypes[attempt]();
                    });

            policy.ExecuteAndCapture(() =>
            {
                EventLogUtilCommons.Write(currentevent, logEntry, currentType);
            });
        }

        public void WriteEntryServiceInEventLog(string serviceName, string logEntry, EventLogEntryType entryType)
        {
            Func<string>[] eventNames = {
                () => serviceName + GetProjectName(),
                () => serviceName,
                () => Prirenor
            };

            // The caller's entry type is used only with the project-suffixed name; the fallback
            // names log as Error.
            Func<EventLogEntryType>[] entryTypes = {
                () => entryType,
                () => EventLogEntryType.Error,
                () => EventLogEntryType.Error
            };

            var attempt = 0;
            string currentevent = eventNames[attempt]();
            EventLogEntryType currentType = entryTypes[attempt]();

            var policy = Policy
                .Handle<Exception>()
                .WaitAndRetry(
                    3,
                    retriesretryAttempt => TimeSpan.FromMilliseconds(_sleepDuration),
                    (exception, calculatedWaitDuration) =>
                    {
                        attempt++;
                        currentevent = eventNames[attempt]();
                        currentType = entryTypes[attempt]();
                    });

            policy.ExecuteAndCapture(() =>
            {
                EventLogUtilCommons.Write(currentevent, logEntry, currentType);
            });
        }

        public Task WriteErrorInEventLogAsync(string logEntry)
        {
            // Unlike the void overload, this returns the task, so the caller can await the whole
            // retry sequence.
            return Task.Run(() => WriteErrorInEventLog(Prirenor, logEntry));
        }

        public Task WriteErrorInEventLogAsync(string logEntry, EventLogEntryType entryType)
        {
            return Task.Run(() => WriteEntryServiceInEventLog(Prirenor, logEntry, entryType));
        }

        public Task WriteErrorInEventLogAsync(string eventName, string logEntry)
        {

            Func<string>[] eventNames = {
                () => eventName + GetProjectName(),
                () => eventName,
                () => Prirenor
            };

            var attempt = 0;
            string current = eventNames[attempt]();

            // Keeps the same counter and callback, but the async policy awaits the retry delays
            // instead of blocking a thread.
            var policy = Policy
                .Handle<Exception>()
                .WaitAndRetryAsync(
                    3,
                    retriesretryAttempt => TimeSpan.FromMilliseconds(_sleepDuration),
                    (exception, calculatedWaitDuration) =>
                    {
                        attempt++;
                        current = eventNames[attempt]();
                    });

            // The caller receives the Task of PolicyResult as a plain Task, and a failed write
            // completes it normally rather than faulting it. The blocking Write call is pushed to
            // the thread pool, and continueOnCapturedContext false keeps continuations off the
            // caller's synchronization context.
            return policy.ExecuteAndCaptureAsync(cancellationToken =>
             {
                 return Task.Run(() => EventLogUtilCommons.Write(current, logEntry, EventLogEntryType.Error));
             }, System.Threading.CancellationToken.None, continueOnCapturedContext: false);

        }

        public Task WriteInformationInEventLogAsync(string eventName, string logEntry)
        {

            Func<string>[] eventNames = {
                () => eventName + GetProjectName(),
                () => eventName,
                () => Prirenor
            };

            Func<EventLogEntryType>[] entryTypes = {
                () => EventLogEntryType.Information,
                () => EventLogEntryType.Error,
                () => EventLogEntryType.Error
            };

            var attempt = 0;
            string currentevent = eventNames[attempt]();
            EventLogEntryType currentType = entryTypes[attempt]();

            var policy = Policy
                .Handle<Exception>()
                .WaitAndRetryAsync(
                    3,
                    retriesretryAttempt => TimeSpan.FromMilliseconds(_sleepDuration),
                    (exception, calculatedWaitDuration) =>
                    {
                        attempt++;
                        currentevent = eventNames[attempt]();
                        currentType = entryTypes[attempt]();
                    });

            return policy.ExecuteAndCaptureAsync(cancellationToken =>
            {
                // Follows the same capture-and-retry flow as the error variant, except that the
                // first try logs as Information.
                return Task.Run(() => EventLogUtilCommons.Write(currentevent, logEntry, currentType));
            }, System.Threading.CancellationToken.None, continueOnCapturedContext: false);
        }

        public Task WriteEntryServiceInEventLogAsync(string serviceName, string logEntry, EventLogEntryType entryType)
        {

            Func<string>[] eventNames = {
                () => serviceName + GetProjectName(),
                () => serviceName,
                () => Prirenor
            };

            Func<EventLogEntryType>[] entryTypes = {
                () => entryType,
                () => EventLogEntryType.Error,
                () => EventLogEntryType.Error
            };

            var attempt = 0;
            string currentevent = eventNames[attempt]();
            EventLogEntryType currentType = entryTypes[attempt]();

            var policy = Policy
                .Handle<Exception>()
                .WaitAndRetryAsync(
                    3,
                    retriesretryAttempt => TimeSpan.FromMilliseconds(_sleepDuration),
                    (exception, calculatedWaitDuration) =>
                    {
                        attempt++;
                        currentevent = eventNames[attempt]();
                        currentType = entryTypes[attempt]();
                    });

            return policy.ExecuteAndCaptureAsync(cancellationToken =>
            {
                // Follows the same flow, starting with the caller's entry type and falling back to
                // Error.
                return Task.Run(() => EventLogUtilCommons.Write(currentevent, logEntry, currentType));
            }, System.Threading.CancellationToken.None, continueOnCapturedContext: false);
        }
    }
}
