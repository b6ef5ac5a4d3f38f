using System;
using System.Collections.Generic;
using System.Threading;
using Prirenor.Catalog;
using Prirenor.Injection.Attributes;
namespace Prirenor.Catalog
{
    /// <summary>
    /// Defines the CatalogProfilerEventArgs
    /// </summary>
    public class CatalogProfilerEventArgs : EventArgs
    {
        /// <summary>
        /// Gets the Id
        /// </summary>
        public Guid Id { get; internal set; }

        /// <summary>
        /// Gets the Query
        /// </summary>
        public string Query { get; internal set; }

        /// <summary>
        /// Gets the Results
        /// </summary>
        public int Results { get; internal set; }

        /// <summary>
        /// Gets the StartTime
        /// </summary>
        public DateTime StartTime { get; internal set; }

        /// <summary>
        /// Gets the Milliseconds
        /// </summary>
        public double Milliseconds { get; internal set; }

        /// <summary>
        /// Gets a value indicating whether Succeded
        /// </summary>
        public bool Succeded { get; internal set; }

        /// <summary>
        /// Gets the Bytes
        /// </summary>
        public long Bytes { get; internal set; }

        /// <summary>
        /// Gets or sets a value indicating whether Recording
        /// </summary>
        public bool Recording { get; set; }
    }

    /// <summary>
    /// Defines the CatalogProfiler
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    public class CatalogProfiler : ICatalogProfiler
    {
        /// <summary>
        /// Defines the Events
        /// </summary>
        static Dictionary<Guid, CatalogProfilerEventArgs> Events = new Dictionary<Guid, CatalogProfilerEventArgs>();

        /// <summary>
        /// Defines the EventsByThread
        /// </summary>
        static Dictionary<int, CatalogProfilerEventArgs> EventsByThread = new Dictionary<int, CatalogProfilerEventArgs>();

        /// <summary>
        /// Guards access to Events and EventsByThread
        /// </summary>
        static readonly object SyncRoot = new object();

        /// <summary>
        /// Instance flag on a singleton, while the event tables are static and shared by every
        /// instance.
        /// </summary>
        private bool IsRecording { get; set; }

        /// <summary>
        /// The ToggleEnableRecordingProfiler
        /// </summary>
        /// <param name="enabled">The enabled<see cref="bool"/></param>
        public void ToggleEnableRecordingProfiler(bool enabled)
        {
            IsRecording = enabled;
        }

        /// <summary>
        /// The StartEvent
        /// </summary>
        /// <param name="query">The query<see cref="string"/></param>
        /// <returns>The <see cref="CatalogProfilerEventArgs"/></returns>
        public CatalogProfilerEventArgs StartEvent(string query)
        {
            // Only while recording is the event stored in the shared tables and marked as the
            // current event for this thread.
            if (IsRecording)
            {
                // add event to list
                Guid guid = Guid.NewGuid();
                CatalogProfilerEventArgs profilerEvent = new CatalogProfilerEventArgs() { Id = guid, Query = query, StartTime = DateTime.Now };
                // A fresh Guid per event keeps this key unique, so Add does not throw for
                // duplicates.
                lock (SyncRoot)
                {
                    Events.Add(guid, profilerEvent);
                    RegisterEventByThread(profilerEvent);
                }

                return profilerEvent;
            }

            // if not recording, we return a fake profiler event
            Guid id = Guid.NewGuid();
            // When not recording, an event is still returned so callers can time and end it, but
            // it is never stored.
            return new CatalogProfilerEventArgs() { Id = id, Query = query, StartTime = DateTime.Now };
        }

        /// <summary>
        /// The EndEvent
        /// </summary>
        /// <param name="profilerEvent">The profilerEvent<see cref="CatalogProfilerEventArgs"/></param>
        /// <param name="bytes">The bytes<see cref="long"/></param>
        /// <param name="succeded">The succeded<see cref="bool"/></param>
        /// <returns>The <see cref="CatalogProfilerEventArgs"/></returns>
        public CatalogProfilerEventArgs EndEvent(CatalogProfilerEventArgs profilerEvent, long bytes = 0, bool succeded = true)
        {
            // May be the case where endevent is null because we disable profiler while event was starting
            if (profilerEvent != null)
            {
                // EndEvent fills in the results on the same object it was given and returns it.
                profilerEvent.Bytes = bytes;
                profilerEvent.Succeded = succeded;
                // get final time
                profilerEvent.Milliseconds = (DateTime.Now - profilerEvent.StartTime).TotalMilliseconds;

                // remove from events
                lock (SyncRoot)
                {
                    Events.Remove(profilerEvent.Id);

                    // remove event from thread
                    UnregisterEventInThread();
                }

                return profilerEvent;
            }
            // A null event gives null back, so callers may pass in whatever StartEvent or the
            // thread lookup returned.
            return null;
        }

        /// <summary>
        /// The UpdateEvent
        /// </summary>
        /// <param name="profilerEvent">The profilerEvent<see cref="CatalogProfilerEventArgs"/></param>
        public void UpdateEvent(CatalogProfilerEventArgs profilerEvent)
        {
            // May be the case where endevent is null because we disable profiler while event was starting
            if (profilerEvent != null)
            {
                // Makes this event the current one for the calling thread, replacing any earlier
                // event there.
                lock (SyncRoot)
                {
                    RegisterEventByThread(profilerEvent);

                    // Adds or replaces by Id, so an event that was ended or never recorded can be put
                    // back into the table.
                    if (!Events.ContainsKey(profilerEvent.Id))
                    {
                        Events.Add(profilerEvent.Id, profilerEvent);
                    }
                    else
                    {
                        Events[profilerEvent.Id] = profilerEvent;
                    }
                }
            }
        }

        /// <summary>
        /// The GetCurrentProfilerEventInThread
        /// </summary>
        /// <returns>The <see cref="CatalogProfilerEventArgs"/></returns>
        public CatalogProfilerEventArgs GetCurrentProfilerEventInThread()
        {
            // Events are looked up per managed thread id, so a query continued on another thread
            // does not see this event.
            int threadId = Thread.CurrentThread.ManagedThreadId;
            lock (SyncRoot)
            {
                if (EventsByThread.ContainsKey(threadId))
                    return EventsByThread[threadId];
            }

            // Null means no event is registered for the calling thread.
            return null;
        }

        /// <summary>
        /// The RegisterEventByThread
        /// </summary>
        /// <param name="profilerEvent">The profilerEvent<see cref="CatalogProfilerEventArgs"/></param>
        private static void RegisterEventByThread(CatalogProfilerEventArgs profilerEvent)
        {
            if (profilerEvent != null)
            {
                int threadId = Thread.CurrentThread.ManagedThreadId;

                // Holds one event per thread; a new event replaces the earlier one instead of
                // stacking on it.
                if (!EventsByThread.ContainsKey(threadId))
                {
                    EventsByThread.Add(threadId, profilerEvent);
                }
                else
                {
                    EventsByThread[threadId] = profilerEvent;
                }
            }
        }

        /// <summary>
        /// The UnregisterEventInThread
        /// </summary>
        private static void UnregisterEventInThread()
        {
            // Removes whatever event the calling thread holds, even if it is not the one being
            // ended.
            int threadId = Thread.CurrentThread.ManagedThreadId;
            if (EventsByThread.ContainsKey(threadId))
                EventsByThread.Remove(threadId);
        }
    }
}
