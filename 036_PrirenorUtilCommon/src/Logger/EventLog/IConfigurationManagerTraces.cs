namespace Prirenor.UtilCommon.Logger.EventLog
{
    /// <summary>
    /// Configuration values read by the event log writers and the key selector.
    /// </summary>
    public interface IConfigurationManagerTraces
    {
        string StorageConnection { get; }
        string ProjectName { get; }
        string AuthToken { get; }
        string EventLogWebApiAddress { get; }
    }
}
