/*
 * Storage keys: Azure selects the cloud writer, and Windows selects the local one.
 */
namespace PrireNor.Commons.Logger.EventLog
{
    public enum EventLogStorageType
    {
        Azure,
        Windows
    }
}
