/*
 * Holds the per-root bookkeeping behind event tracking. TrackingContextBase keeps the shared
 * logic, and subclasses decide how roots are found, created and disposed. Enter gets or creates a
 * root, records the event in a bounded trace, copies the parent's tags and pushes the event. Leave
 * pops events down to and including the given one and rolls child DB and external time into each
 * parent. It then hands each popped event to TrackingRoot.Complete, which queues it when the user
 * settings judge it loggable. Roots also collect tracked exceptions for later lookup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Text;
using System.Runtime.ExceptionServices;
using Prirenor.UtilCommon;

namespace Prirenor.Diagnostics.Collector
{
    internal abstract class TrackingContextBase : ITrackingContext
    {
        public SourceType SourceType { get; set; }

        public virtual void Enter(DiagnosticEvent evt)
        {
            TrackingRoot root = GetOrCreateCurrentRoot(evt);
            root.Trace(evt);
            var stack = root.EventStack;
            // Depth before the push, so a root event gets 0 and its child gets 1.
            evt.Level = stack.Count;
            if (DiagnosticsSettings.DiagnosticsEnabled && stack.Count > 0)
            {
                // Copies the parent's current tag values, except the first-chance exception tag.
                // Add throws ArgumentException if this event already holds one of those keys.
                foreach (var v in stack.Peek().Tags)
                {
                    if (v.Key != "@FirstChanceException")
                    {
                        evt.Tags.Add(v.Key, v.Value);
                    }
                }
            }          
            stack.Push(evt);
        }

        public virtual void Leave(DiagnosticEvent evt)
        {
            TrackingRoot root = GetCurrentRoot(); 
            if (root != null)
            {
                var stack = root.EventStack;
                // Pops until evt itself comes off, closing any children left open along with it.
                // Example: with A, B, C stacked, Leave(A) closes C, then B, then A, adding C's DB
                // and external time into B and B's into A. If evt is not on the stack, the whole
                // stack is emptied.
                while (stack.Count > 0)
                {
                    DiagnosticEvent closedEvent = stack.Pop();
                    closedEvent.EndTime = DateTime.Now;
                    // For an ExternalTime event, TimeExternal already holds nearly its whole
                    // duration, so TimeBA here comes out near zero and the parent inherits the
                    // external time.
                    closedEvent.TimeBA = closedEvent.TotalTime - closedEvent.TimeDB - closedEvent.TimeExternal;
                    if (stack.Count > 0)
                    {
                        DiagnosticEvent parentEvent = stack.Peek();
                        parentEvent.TimeDB += closedEvent.TimeDB;
                        parentEvent.TimeExternal += closedEvent.TimeExternal;
                    }                
                    root.Complete(closedEvent);
                    if (closedEvent == evt)
                        break;
                }
                // Lets the subclass release any root it created for this event.
                DisposeCreatedRoots(evt);
            }           
        }

        public DiagnosticEvent GetCurrentEvent()
        {
            var root = GetCurrentRoot();
            if (root != null && root.EventStack.Count > 0)
            {
                return root.EventStack.Peek();
            }
            return null;
        }

        public Stack<DiagnosticEvent> GetCurrentStack()
        {
            var root = GetCurrentRoot();
            if (root != null)
            {
                return root.EventStack;
            }
            // Without a root, this is a new empty stack, so changes to it affect nothing tracked.
            return new Stack<DiagnosticEvent>();
        }

        public string GetTracingInfo()
        {
            var traceBuilder = new StringBuilder();
            var root = GetCurrentRoot();
            if (root != null)
            {
                
                foreach (var evt in root.TracingInfo)
                {
                   // One line per traced event, oldest first, indented by Level tabs.
                   traceBuilder.AppendLine(new string('\t',evt.Level) + evt.GetTracingObject());
                }
            }
            return traceBuilder.ToString();
        }

        public abstract TrackingRoot GetOrCreateCurrentRoot(DiagnosticEvent evt);

        public abstract DiagnosticEvent OpenRoot();

        public abstract void CloseRoot();

        public abstract TrackingRoot GetCurrentRoot();

        public abstract void DisposeCreatedRoots(DiagnosticEvent evt);

        public List<TrackedException> GetTrackedExceptions()
        {
            var root = GetCurrentRoot();
            if(root == null)
            {
                return new List<TrackedException>();
            }
            return root.Exceptions;
        }

        /// <summary>
        /// Ignored without a root; the tag dictionary is stored by reference, not copied.
        /// </summary>
        public void TrackException(Exception exception, Dictionary<string,object> tags)
        {
            var root = GetCurrentRoot();
            if (root != null)
                root.Exceptions.Add(new TrackedException() { Exception = exception, Tags = tags});

        }
    }

    internal class TrackingRoot
    {
        public DiagnosticEvent RootEvent { get; set; }

        public Stack<DiagnosticEvent> EventStack { get; set; } = new Stack<DiagnosticEvent>();

        public List<TrackedException> Exceptions { get; set; } = new List<TrackedException>();

        public Queue<DiagnosticEvent> TracingInfo { get; set; } = new Queue<DiagnosticEvent>();

        public TrackingRoot() { }

        /// <summary>
        /// Drops the oldest entry once more than 1000 are held, so the queue peaks at 1001 events.
        /// </summary>
        public void Trace(DiagnosticEvent evt)
        {
            if (TracingInfo.Count > 1000)
            {
                TracingInfo.Dequeue();
            }
            TracingInfo.Enqueue(evt);
        }

        /// <summary>
        /// Queues only when diagnostics are on, user settings are loaded and IsLoggeable passes.
        /// The enqueue, including serialization, runs on a separate task, so events reach
        /// EventQueue in no guaranteed order.
        /// </summary>
        public void Complete(DiagnosticEvent closedEvent)
        {
            if (DiagnosticsSettings.DiagnosticsEnabled && DiagnosticsSettings.UserSettings != null && DiagnosticsSettings.UserSettings.IsLoggeable(closedEvent))
            {
                System.Threading.Tasks.Task.Factory.StartNew(() =>
                {
                    EventQueue.Enqueue(closedEvent);
                });
            }
        }
    }

    internal class TrackedException
    {
        internal Exception Exception;

        internal Dictionary<String, Object> Tags;
    }
}
