namespace Prirenor.UtilCommon.Logger.EventLog
{
    /// <summary>
    /// Keys of the event log factory (EventLogFactory binds each one).
    /// </summary>
    public enum EventLogStorageType
    {
        Azure,
        Windows
    }
}
