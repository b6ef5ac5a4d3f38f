/*
 * Base for event sinks: each storage keeps a name, takes already-serialized events through Write
 * and is finished with Close.
 */
using Prirenor.Diagnostics.Collector.Serializers.Objects;

namespace Prirenor.Diagnostics.Collector
{
    internal abstract class EventStorage
    {
        internal string Name { get; set; }

        internal EventStorage(string storageName)
        {
            Name = storageName;
        }

        internal abstract void Write(SerializedEvent evt);

        internal abstract void Close();
    }
}
