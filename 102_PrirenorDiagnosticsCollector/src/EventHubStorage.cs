using Prirenor.Diagnostics.Collector.Serializers.Objects;
using System;
using System.IO;
using System.Linq;
using System.Net.Http;

namespace Prirenor.Diagnostics.Collector
{
    /// <summary>
    /// Batches events and sends each batch as one HTTP post to the publisher endpoint named after
    /// this machine.
    /// </summary>
    internal class EventHubStorage : EventStorage
    {
        private HttpClient _httpClient;
        string sendUrl;
        MemoryStream currentstream;
        DateTime laststreamtime;

        internal EventHubStorage(string hubName) : base(hubName)
        {
            Initialize();
        }

        private void Initialize()
        {
            currentstream = new MemoryStream();
            laststreamtime = DateTime.Now;
            sendUrl = string.Format("https://{0}.servicebus.windows.net/{1}/publishers/{2}/messages", DiagnosticsSettings.EventHubNamespace, Name, DiagnosticsSettings.MachineName);
            _httpClient = new HttpClient();
            // The SAS token expires after EventHubTtl minutes and is renewed before each post.
            _httpClient.DefaultRequestHeaders.Add("Authorization", GenerateSignatureToken());
        }

        private string GenerateSignatureToken()
        {
            return EventHubSharedAccessSignature.CreateForHttpSender(DiagnosticsSettings.EventHubSenderKeyName, DiagnosticsSettings.EventHubSenderKey, DiagnosticsSettings.EventHubNamespace, Name, DiagnosticsSettings.MachineName, TimeSpan.FromMinutes(DiagnosticsSettings.EventHubTtl));
        }

        private void FlushStream()
        {
            _httpClient.DefaultRequestHeaders.Remove("Authorization");
            _httpClient.DefaultRequestHeaders.Add("Authorization", GenerateSignatureToken());
            // Blocks the writing thread until the post completes.
            _httpClient.PostAsync(sendUrl, new ByteArrayContent(currentstream.ToArray())).Wait();
            currentstream = new MemoryStream();
            laststreamtime = DateTime.Now;
        }
        
        internal override void Write(SerializedEvent evt)
        {
            // Flushes before appending when the new event would push the buffer past 16384 bytes,
            // or when more than 3 s have passed since the last flush. Besides Close, flushes
            // happen only on writes. Example: 16000 buffered plus a 500-byte event sends the
            // 16000 first.
            if (currentstream.Length + evt.GetValue<byte[]>().Length > 16384 || DateTime.Now.Subtract(laststreamtime).TotalSeconds > 3)//be carefull with this values!
            {
                FlushStream();
            }
            currentstream.Write(evt.GetValue<byte[]>(), 0, evt.GetValue<byte[]>().Length);
            currentstream.Write(DiagnosticsSettings.BreakBytes, 0, DiagnosticsSettings.BreakBytes.Length);
        }

        internal override void Close()
        {
            if (currentstream.Length > 0)
            {
                FlushStream();
            }
            _httpClient.Dispose();
        }
    }
}
