/*
 * Holds pending error events in a process-wide concurrent queue that any thread can add to or
 * remove from; the static constructor runs once, on first use of the class, and asks the consumer
 * to start draining it.
 */
using System.Collections.Concurrent;


namespace Prirenor.Diagnostics.Collector.Errors
{
    internal class ErrorLogQueue
    {
        private static readonly ConcurrentQueue<ErrorLogEvent> errors;
        public static int PendingErrors
        {
            get { return errors.Count; }
        }

        static ErrorLogQueue()
        {
            errors = new ConcurrentQueue<ErrorLogEvent>();

            // starts a consumer
            ErrorLogConsumer.Start();
        }

        public static void Enqueue(ErrorLogEvent evt)
        {
            errors.Enqueue(evt);
        }

        /// <summary>
        /// Returns null instead of waiting when the queue is empty, so callers must check for null.
        /// </summary>
        public static ErrorLogEvent Dequeue()
        {
            ErrorLogEvent evt;
            if (errors.TryDequeue(out evt))
            {
                return evt;
            }
            else
            {
                return null;
            }
        }
    }
}
