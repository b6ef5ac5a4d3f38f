/*
 * Give legacy code access to the collaboration, live process and task services through subclasses
 * of GlobalLazyComponentForLegacyCode that add nothing.
 */
using Prirenor.Injection.ServiceLocator;

namespace PrireNor.WFES.ProcessEngine.AdhocProcesses
{
    public class LiveProcessCollaborationServiceLocator : GlobalLazyComponentForLegacyCode<ILiveProcessCollaborationService>
    {
    }
    
    public class LiveProcessServiceLocator : GlobalLazyComponentForLegacyCode<ILiveProcessService>
    {
    }

    public class ILiveProcessTaskServiceLocator : GlobalLazyComponentForLegacyCode<ILiveProcessTaskService>
    {
    }
}
