/*
 * Forwards event entries, trace files and trace details to a CloudLogConsumer, which the
 * constructor starts on a thread of its own only when the "StorageLogAvailable" setting is true
 * (default false). The table storage handler is built from three settings in a field initializer,
 * so it exists before the constructor body hands it to the consumer. Each Add method passes an
 * item on only while the consumer is enabled and CloudLogServiceStatus.isEnabledTables is true for
 * the item's TableStorageName; otherwise the item is dropped without any error.
 */
using Prirenor.Injection.Attributes;
using Prirenor.UtilCommon.Logger.CloudLog.Models;
using Prirenor.UtilCommon.Logger.CloudLog.Providers;
using System.Threading;
using Prirenor.Settings;
using Prirenor.UtilCommon.Logger.CloudTrace;

namespace Prirenor.UtilCommon.Logger.CloudLog
{
    [DefaultInterfaceImplementation(LifetimeScope = Injection.Attributes.LifetimeScopeType.LifetimeScoped, Type = typeof(ICloudLogService))]
    internal class CloudLogService : ICloudLogService
    {
        /// <summary>
        /// Set once in the constructor and never changed later, so an instance built with the
        /// setting off ignores every item for its whole life.
        /// </summary>
        private bool isEnabledConsumer;
        private System.Threading.Thread consumerThread;
        private CloudLogConsumer consumer;
        /// <summary>
        /// Field initializers run before the constructor body, which is why the consumer built at
        /// the top of the constructor can receive this handler.
        /// </summary>
        private readonly IAzureTableStorageApiHandler _storageApiHandler = new AzureTableStorageAPIHandler(
                CSettingsFactory.Settings["StorageAccountName"],
                CSettingsFactory.Settings["StorageApikey"],
                CSettingsFactory.Settings["StorageEndpointSuffix"]);

        public CloudLogService()
        {
            consumer = new CloudLogConsumer(_storageApiHandler);

            // Must run before the check below, because the field starts out false.
            CheckIsEnabledConsumer();
            if (isEnabledConsumer)
            {
                // The thread is not marked IsBackground, so as a foreground thread it can keep the
                // process alive while consumer.Run is running.
                consumerThread = new System.Threading.Thread(consumer.Run);
                consumerThread.Start();
            }

        }

        private void CheckIsEnabledConsumer() 
        {
            isEnabledConsumer = CSettingsFactory.GetBoolean("StorageLogAvailable", false);
        }

        public void AddEventEntry(EventEntry entry)
        {
            // The && short-circuits, so when the consumer is disabled the per-table lookup is
            // never evaluated.
            if (isEnabledConsumer && CloudLogServiceStatus.isEnabledTables[entry.TableStorageName])
            {
                consumer.AddEventEntry(entry);
            }
        }
        public void AddTraceFile(TraceFile traceFile)
        {
            if (isEnabledConsumer && CloudLogServiceStatus.isEnabledTables[traceFile.TableStorageName])
            {
                consumer.AddTraceFile(traceFile);
            }
        }

        public void AddTraceDetail(TraceDetail detail)
        {
            if (isEnabledConsumer && CloudLogServiceStatus.isEnabledTables[detail.TableStorageName])
            {
                consumer.AddTraceDetail(detail);
            }
        }
    }
}
