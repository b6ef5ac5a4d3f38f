/*
 * Contract that picks the event log storage key and says whether cloud storage is used.
 */
namespace Prirenor.UtilCommon.Logger.EventLog
{
    public interface IEventLogKeySelector
    {
        EventLogStorageType GetBusinessKeyLogic();
        bool UseRunCloudStorage();
    }
}
