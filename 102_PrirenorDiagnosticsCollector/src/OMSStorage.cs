/*
 * Forwards each serialized event's bytes to a cloud collector client that every instance creates
 * by reflection from an assembly and type name given as strings. Close does nothing.
 */
using Prirenor.Diagnostics.Collector.Serializers.Objects;
using System;
using System.Threading.Tasks;

namespace Prirenor.Diagnostics.Collector
{
    internal class OMSStorage : EventStorage
    {
        private ICloudCollectorClient OMSClient;

        internal OMSStorage(string name) : base(name)
        {
            OMSClient = (ICloudCollectorClient)System.Activator.CreateInstance("Prirenor.Diagnostics.Collector.Cloud", "Prirenor.Diagnostics.Collector.Cloud.OMS.OMSCollectorClient").Unwrap();
        }

        internal override void Close()
        {
        }

        internal override void Write(SerializedEvent evt)
        {            
            OMSClient.Push(evt.GetValue<byte[]>());
        }
    }
}
