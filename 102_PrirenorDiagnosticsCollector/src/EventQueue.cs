/*
 * A process-wide, thread-safe FIFO of serialized events shared by all producers. DiagnosticEvent
 * overloads are serialized at enqueue time with the serializer chosen once by
 * EventSerializerFactory, so later tag changes are not captured. Pre-serialized events are queued
 * as they are. Both Enqueue overloads drop input while diagnostics are disabled, and Dequeue
 * returns null when empty instead of blocking.
 */
using Prirenor.Diagnostics.Collector.Serializers.Objects;
using System.Collections.Concurrent;

namespace Prirenor.Diagnostics.Collector
{
    internal class EventQueue
    {
        static EventSerializer serializer = EventSerializerFactory.CreateSerializer();
        static ConcurrentQueue<SerializedEvent> eventbytes = new ConcurrentQueue<SerializedEvent>();

        public static int PendingEvents
        {
            get
            {
                return eventbytes.Count;
            }
        }

        public static void Enqueue(DiagnosticEvent evt)
        {
            if (!DiagnosticsSettings.DiagnosticsEnabled)
            {
                return;
            }
            eventbytes.Enqueue(serializer.Serialize(evt));

        }

        public static void Enqueue(SerializedEvent evt)
        {
            if (!DiagnosticsSettings.DiagnosticsEnabled)
            {
                return;
            }
            eventbytes.Enqueue(evt);

        }

        public static SerializedEvent Dequeue()
        {
            if (eventbytes.TryDequeue(out SerializedEvent b))
            {
                return b;
            }
            return null;
        }
    }
}
