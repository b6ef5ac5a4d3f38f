/*
 * Forwards each serialized event's bytes to a cloud collector client. Every instance creates its
 * own client by reflection from an assembly and type name given as strings. Close does nothing.
 */
using Prirenor.Diagnostics.Collector.Serializers.Objects;
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace Prirenor.Diagnostics.Collector
{
    internal class AppendBlobStorage : EventStorage
    {
        private ICloudCollectorClient appendBlobClient;
        
        internal AppendBlobStorage(string blobPrefix) :base(blobPrefix) {
            // Unwrap yields the created object, and the cast fails at construction if that type
            // does not implement ICloudCollectorClient.
            appendBlobClient = (ICloudCollectorClient)System.Activator.CreateInstance("Prirenor.Diagnostics.Collector.Cloud", "Prirenor.Diagnostics.Collector.Cloud.BlobStorage.AppendBlobCollectorClient").Unwrap();
        }

        internal override void Write(SerializedEvent evt)
        {
            appendBlobClient.Push(evt.GetValue<byte[]>());
        }

        internal override void Close()
        {
        }
    }
}
