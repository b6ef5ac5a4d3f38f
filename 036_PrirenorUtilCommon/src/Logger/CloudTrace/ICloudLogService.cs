using Prirenor.UtilCommon.Logger.CloudLog.Models;

namespace Prirenor.UtilCommon.Logger.CloudTrace
{
    /// <summary>
    /// Queues trace files, trace details and event entries for the cloud table storage (CloudLogService).
    /// </summary>
    public interface ICloudLogService
    {
        void AddEventEntry(EventEntry entry);
        void AddTraceFile(TraceFile traceFile);
        void AddTraceDetail(TraceDetail detail);
    }
}
