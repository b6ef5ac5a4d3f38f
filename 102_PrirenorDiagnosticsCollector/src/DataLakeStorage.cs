/*
 * Pushes each serialized event's bytes to one cloud collector client. The static constructor
 * creates that client by reflection on first use of the type, and every instance shares it
 * whatever name is passed to the base class.
 */
using Prirenor.Diagnostics.Collector.Serializers.Objects;
using System;
using System.Threading.Tasks;

namespace Prirenor.Diagnostics.Collector
{
    internal class DataLakeStorage : EventStorage
    {
        static ICloudCollectorClient datalakeclient;

        static DataLakeStorage()
        {
            datalakeclient = (ICloudCollectorClient)System.Activator.CreateInstance("Prirenor.Diagnostics.Collector.Cloud", "Prirenor.Diagnostics.Collector.Cloud.DataLake.DataLakeCollectorClient").Unwrap();
        }

        internal DataLakeStorage(string name) : base(name)
        {
        }

        internal override void Write(SerializedEvent evt)
        {
            datalakeclient.Push(evt.GetValue<byte[]>());
        }

        internal override void Close()
        {
            throw new NotImplementedException(); 
        }
    }
}
