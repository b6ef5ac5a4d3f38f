/*
 * Contract for reading maintenance window messages, setting a 503 status on requests during a
 * window or when the authentication method is invalid, and starting and checking the background
 * maintenance window poll.
 */
using System.Web;
using Prirenor.Metadata.MaintenanceWindow;

namespace PrireNor.Util.MaintenanceWindow
{
    public interface IMaintenanceWindowManager
    {
        DownMessageMaintenanceWindow GetCustomizeMessage();

        AlertMessageMaintenanceWindow GetUpcomingMessage();

        Prirenor.Metadata.MaintenanceWindow.MaintenanceWindow GetMaintenanceWindow();

        bool MustDisableLoginWithoutImportedPackage();

        void RewriteMaintenanceWindowResponse(HttpRequest request, HttpResponse response);

        string GetApplicationRelativeExcutioPath(HttpRequest request);

        bool IsMaintenanceWindowInProgress();

        void StartMaintenceWindowPoll();

        void VerifyMaintenceWindowPoll();
    }
}
