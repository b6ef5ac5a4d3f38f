/*
 * Factory contract that returns an IEventLog for a storage type key.
 */
using Prirenor.Injection.Factories;

namespace PrireNor.Commons.Logger.EventLog
{
    public interface IEventLogFacade : IFactory<EventLogStorageType, IEventLog>
    {
    }
}
