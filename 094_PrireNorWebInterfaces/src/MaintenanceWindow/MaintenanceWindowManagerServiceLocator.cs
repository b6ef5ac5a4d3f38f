/*
 * Closes the GlobalLazyComponentForLegacyCode base over IMaintenanceWindowManager and adds no
 * members.
 */
using Prirenor.Injection.ServiceLocator;

namespace PrireNor.Web.Interfaces.MaintenanceWindow
{
    public class MaintenanceWindowManagerServiceLocator : GlobalLazyComponentForLegacyCode<IMaintenanceWindowManager>
    {
    }
}
