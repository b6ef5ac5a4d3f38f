/*
 * Parses each pushed event as a UTF-8 JSON object and queues it, while a timer started in the
 * constructor sends whatever is queued every 30 seconds.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Text;

namespace Prirenor.Diagnostics.Collector.Cloud.OMS
{
    /// <summary>
    /// Client implementation for OMS 
    /// </summary>
    public class OMSCollectorClient : ICloudCollectorClient
    {
        private QueueService _queueService;

        public OMSCollectorClient()
        {
            // create send operation
            var operation = new LogOperation(DiagnosticsSettings.OMSWorkspaceId, DiagnosticsSettings.OMSSharedKey, DiagnosticsSettings.OMSLogName);

            // Create queue service
            _queueService = new QueueService();

            // Create and start scheduler with action
            Scheduler.Start(30, () => { return operation.SendBatchRequest(_queueService); });
        }


        public void Push(byte[] evt)
        {
            // The bytes must hold a JSON object; other JSON makes this throw to the caller.
            var json = JsonConvert.DeserializeObject<JObject>(Encoding.UTF8.GetString(evt));
            _queueService.Queue(json);
        }
    }
}
