/*
 * Pushes each serialized event's bytes to one cloud collector client. The static constructor
 * creates it by reflection, and every instance shares it regardless of name. A failure there
 * surfaces as TypeInitializationException on each later use.
 */
using Prirenor.Diagnostics.Collector.Serializers.Objects;
using System;
using System.Threading.Tasks;

namespace Prirenor.Diagnostics.Collector
{
    internal class RedisStorage : EventStorage
    {
        static ICloudCollectorClient redisclient;

        static RedisStorage()
        {
            redisclient = (ICloudCollectorClient)System.Activator.CreateInstance("Prirenor.Diagnostics.Collector.Cloud", "Prirenor.Diagnostics.Collector.Cloud.Redis.RedisCollectorClient").Unwrap();
        }

        internal RedisStorage(string name) : base(name)
        {

        }

        internal override void Write(SerializedEvent evt)
        {
            redisclient.Push(evt.GetValue<byte[]>());
        }

        internal override void Close()
        {
            throw new NotImplementedException();
        }
    }
}
