/*
 * Abstract contract for turning a DiagnosticEvent into a SerializedEvent and back again.
 */
namespace Prirenor.Diagnostics.Collector
{
    using Serializers.Objects;

    public abstract class EventSerializer
    {
        internal abstract SerializedEvent Serialize(DiagnosticEvent evt);

        internal abstract DiagnosticEvent Deserialize(SerializedEvent evt);
    }
}
