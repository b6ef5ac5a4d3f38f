/*
 * Base for serialized event payloads, which subclasses convert to a type the caller chooses.
 */
namespace Prirenor.Diagnostics.Collector.Serializers.Objects
{
    internal abstract class SerializedEvent
    {
        internal abstract T GetValue<T>();
    }
}
