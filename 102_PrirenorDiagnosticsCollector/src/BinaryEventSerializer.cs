/*
 * Turns diagnostic events into byte payloads with BinaryFormatter and back again. Serialize
 * appends the platform newline bytes after each object graph. Deserialize uses a binder that
 * rebuilds only the following types: those from this assembly, plus a short list of core-library
 * types (primitives, enums, object, string, decimal, DateTime, TimeSpan and Guid). It also accepts
 * arrays of allowed elements and System.Collections.Generic types whose generic arguments are all
 * allowed.
 */
using Prirenor.Diagnostics.Collector.Serializers.Objects;
using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;

namespace Prirenor.Diagnostics.Collector
{
    internal class BinaryEventSerializer : EventSerializer
    {

        /// <summary>
        /// Encoded with the default code page, and written after the object graph, so each payload
        /// ends with these bytes.
        /// </summary>
        static byte[] BreakBytes = Encoding.Default.GetBytes(System.Environment.NewLine);
        /// <summary>
        /// Shared by every Serialize call, while Deserialize builds a fresh formatter each time to
        /// attach the binder.
        /// </summary>
        static BinaryFormatter formatter = new BinaryFormatter();

        internal override SerializedEvent Serialize(DiagnosticEvent evt)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                formatter.Serialize(stream, evt);
                stream.Write(BreakBytes, 0, BreakBytes.Length);
                var bytes = stream.ToArray();
                stream.Close();
                return new ByteSerializedEvent(bytes);
            }
        }

        internal override DiagnosticEvent Deserialize(SerializedEvent evtBytes)
        {
            using (MemoryStream stream = new MemoryStream(evtBytes.GetValue<byte[]>()))
            {
                var evt = (DiagnosticEvent)new BinaryFormatter() { Binder = new EventTypeBinder() }.Deserialize(stream);
                stream.Close();
                return evt;
            }
        }

        private sealed class EventTypeBinder : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                // The false argument makes GetType return null for an unresolvable name, and that
                // case is rejected the same way as a disallowed type.
                Type type = Type.GetType(typeName + ", " + assemblyName, false);
                if (type == null || !IsAllowed(type))
                {
                    throw new SerializationException("Type not allowed in diagnostic events: " + typeName);
                }
                return type;
            }

            private static bool IsAllowed(Type type)
            {
                // Arrays are judged by their element type, so string[] passes and each level of a
                // jagged array recurses.
                if (type.IsArray)
                {
                    return IsAllowed(type.GetElementType());
                }
                // Runs after the array case: any type from this assembly passes, and any type from
                // an assembly other than the core library fails.
                if (type.Assembly == typeof(BinaryEventSerializer).Assembly)
                {
                    return true;
                }
                if (type.Assembly != typeof(object).Assembly)
                {
                    return false;
                }
                if (type.IsPrimitive || type.IsEnum || type == typeof(object) || type == typeof(string) || type == typeof(decimal) || type == typeof(DateTime) || type == typeof(TimeSpan) || type == typeof(Guid))
                {
                    return true;
                }
                // Example: List<string> passes because its only argument, string, passes.
                // Dictionary<string, Uri> fails because Uri fails.
                if (type.Namespace == "System.Collections.Generic")
                {
                    return type.GetGenericArguments().All(IsAllowed);
                }
                return false;
            }
        }
    }
}
