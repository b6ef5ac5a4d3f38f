/*
 * Declares one operation that records an informational message under a given event name.
 */
namespace Prirenor.DA.HighAvailability
{
    public interface IEventLogger
    {
        void Info(string eventName, string msg);
    }
}
