using Prirenor.Injection.Factories;

namespace Prirenor.UtilCommon.Logger.EventLog
{
    /// <summary>
    /// Factory that returns the IEventLog bound to a storage key.
    /// </summary>
    public interface IEventLogFacade : IFactory<EventLogStorageType, IEventLog>
    {
    }
}
