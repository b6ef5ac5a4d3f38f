/*
 * Starts a maintenance window in a given mode, reports the current mode and state, and saves and
 * reads back a state string.
 */
using Prirenor.Metadata.Configuration.PrirenorInfo.Util;

namespace PrireNor.EntityManager.MaintenanceWindow
{
    public interface IMaintenanceWindowOperations
    {
        void StartMaintenanceWindow(ModeMaintenanceWindow maintenanceWindowMode);
        ModeMaintenanceWindow GetMaintenanceWindowMode();
        string GetMaintenanceWindowState();
        void SaveMaintenanceWindowState(string currentMaintenanceWindowState);
        string GetSavedMaintenanceWindowState();
    }
}
