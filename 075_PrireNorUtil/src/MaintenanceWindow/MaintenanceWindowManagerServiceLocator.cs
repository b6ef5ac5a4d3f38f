/*
 * Gives code without injection lazy global access to the registered IMaintenanceWindowManager.
 */
using Prirenor.Injection.ServiceLocator;

namespace PrireNor.Util.MaintenanceWindow
{
    public class MaintenanceWindowManagerServiceLocator : GlobalLazyComponentForLegacyCode<IMaintenanceWindowManager>
    {
    }
}
