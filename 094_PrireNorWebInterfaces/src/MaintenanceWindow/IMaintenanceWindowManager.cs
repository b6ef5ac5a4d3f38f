using Prirenor.Metadata.MaintenanceWindow;
using LanguageExt;

namespace PrireNor.Web.Interfaces.MaintenanceWindow
{
    public interface IMaintenanceWindowManager
    {
        DownMessageMaintenanceWindow GetCustomizeMessage();
        AlertMessageMaintenanceWindow GetUpcomingMessage();
        /// <summary>
        /// Fully qualified because, inside namespace PrireNor.Web.Interfaces.MaintenanceWindow, the
        /// bare name MaintenanceWindow would resolve to the namespace, not the type.
        /// </summary>
        Prirenor.Metadata.MaintenanceWindow.MaintenanceWindow GetMaintenanceWindow();
    }
}
