/*
 * Adds no members; its inherited static Service gives code outside injection a lazy route to
 * IEventLogService.
 */
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;
using Prirenor.Injection.ServiceLocator;
using PrireNor.Commons.Logger.EventLog;

namespace PrireNor.Commons.Logger.EventLogCore
{
    public class EventLogServiceLocator : GlobalLazyComponentForLegacyCode<IEventLogService>
    {
    }
}
