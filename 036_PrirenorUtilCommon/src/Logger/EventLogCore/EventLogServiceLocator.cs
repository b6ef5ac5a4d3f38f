/*
 * Exposes IEventLogService through the GlobalLazyComponentForLegacyCode base and adds no members
 * of its own.
 */
using Prirenor.Injection.ServiceLocator;

namespace Prirenor.UtilCommon.Logger.EventLogCore
{
    public class EventLogServiceLocator : GlobalLazyComponentForLegacyCode<IEventLogService>
    {
    }
}
