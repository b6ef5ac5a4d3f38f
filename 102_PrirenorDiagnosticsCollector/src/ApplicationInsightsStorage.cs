/*
 * Writes each serialized event to the System.Diagnostics trace listeners as one Base64 string, and
 * Close has no buffered state to release.
 */
using Prirenor.Diagnostics.Collector.Serializers.Objects;
using System;
using System.Diagnostics;

namespace Prirenor.Diagnostics.Collector
{
    internal class ApplicationInsightsStorage : EventStorage
    {
        internal ApplicationInsightsStorage(string name) : base(name)
        {
        }

        internal override void Close()
        {
        }

        internal override void Write(SerializedEvent evt)
        {
            Trace.Write(Convert.ToBase64String(evt.GetValue<byte[]>()));
        }
    }
}
