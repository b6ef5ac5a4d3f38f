using Prirenor.Injection.Factories;

namespace PrireNor.WFES.ProcessEngine.Events
{
    /// <summary>
    /// Resolves the IEvent that runs an event type.
    /// </summary>
    public interface IEventsManagerFactory : IFactory<TypeEventExecute, IEvent>
    {
    }
}
