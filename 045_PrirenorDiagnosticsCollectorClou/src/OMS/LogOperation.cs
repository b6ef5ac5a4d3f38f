/*
 * Drains a QueueService in batches of up to 100 events, serializing each batch as a JSON array and
 * posting it through the shared AzureLogAnalytics instance.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Prirenor.Diagnostics.Collector.Cloud.OMS
{
    public class LogOperation
    {
        private AzureLogAnalytics _logAnalytics;

        public LogOperation(string workspaceId, string sharedKey, string logType)
        {
            _logAnalytics = AzureLogAnalytics.GetInstance(workspaceId, sharedKey, logType);
        }

        public async Task SendBatchRequest(QueueService queueService)
        {
            // Batches are sent one after another until the queue is empty, so events queued while
            // sending go out in the same run.
            while (queueService.Any())
            {
                var events = queueService.Dequeue(100);
                await SendAsync(events);
            }
        }

        private async Task SendAsync(IEnumerable<JObject> items)
        {
            string json = JsonConvert.SerializeObject(items);
            await _logAnalytics.PostAsync(json);
        }
    }
}
