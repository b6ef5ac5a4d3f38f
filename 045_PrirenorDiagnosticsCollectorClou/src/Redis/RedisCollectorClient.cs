/*
 * Pushes each event onto the head of a Redis list, connecting on first use with host, port,
 * password and SSL from the diagnostics settings.
 */
using System.Collections.Concurrent;
using Prirenor.Diagnostics.Collector;
using Prirenor.Diagnostics.Collector.Cloud;

namespace Prirenor.Diagnostics.Collector.Cloud.Redis
{
    using StackExchange.Redis;


    /// <summary>
    /// Client made as an example implementation for Redis. It's not used by prirenor really.
    /// </summary>
    class RedisCollectorClient : ICloudCollectorClient
    {
        /// <summary>
        /// Stays null until the first Push, which calls Reconnect.
        /// </summary>
        private ConnectionMultiplexer redisconnection;

        public RedisCollectorClient()
        {

        }

        private void Reconnect()
        {
            redisconnection = null;

            // Timeouts are 15 seconds; with AbortOnConnectFail false, Connect returns a
            // multiplexer that keeps trying in the background instead of throwing when the server
            // is unreachable.
            var configOptions = new ConfigurationOptions
            {
                ClientName = DiagnosticsSettings.MachineName,
                Ssl = DiagnosticsSettings.RedisUseSSL,
                SyncTimeout = 15000,
                ConnectTimeout = 15000,
                ResponseTimeout = 15000,
                AbortOnConnectFail = false,
                Password = DiagnosticsSettings.RedisPassword
            };

            configOptions.EndPoints.Add(DiagnosticsSettings.RedisHost, DiagnosticsSettings.RedisPort);

            // The options are turned into a configuration string, which Connect parses back.
            string redisconnectionstring = configOptions.ToString();

            redisconnection = ConnectionMultiplexer.Connect(redisconnectionstring);
        }

        public void Push(byte[] evt)
        {
            if (redisconnection == null)
            {
                Reconnect();
            }

            // LPUSH onto the fixed key "MyList", so the newest event is first; FireAndForget
            // returns without waiting for a reply, so server errors are not reported to the
            // caller.
            redisconnection.GetDatabase().ListLeftPush("MyList", evt, When.Always, CommandFlags.FireAndForget);
        }

    }
}
