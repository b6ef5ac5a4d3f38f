/*
 * Provides one lazily created HttpClient for all callers, built over HttpRetryMessageHandler so
 * every request it sends goes through the retry policy.
 */
using StackExchange.Redis;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace Prirenor.Diagnostics.Collector.Cloud.OMS
{
    public sealed class HttpClientCreator
    {
        static HttpClientCreator _instance = null;
        static readonly object _padlock = new object();

        public HttpClient Client { get; }

        HttpClientCreator()
        {
            Client = new System.Net.Http.HttpClient(new HttpRetryMessageHandler(new HttpClientHandler()));
        }

        public static HttpClientCreator GetInstance()
        {
            // The lock ensures that racing first calls still create only one client.
            lock (_padlock)
            {
                if (_instance == null)
                {
                    _instance = new HttpClientCreator();
                }
            }
            return _instance;
        }
    }
}
