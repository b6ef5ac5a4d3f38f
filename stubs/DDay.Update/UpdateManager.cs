// Stand-in for DDay.Update's UpdateManager, the self-updater that downloads and runs the installer of a
// newer version. No update service is reachable here: no update is available, and Update reports that and installs nothing.
using System;

namespace DDay.Update
{
    public static class UpdateManager
    {
        /// <summary>No update service is reachable here: no update is ever available.</summary>
        public static bool IsUpdateAvailable()
        {
            return false;
        }

        public static void Update(string culture, string installerUrl, string downloadPage)
        {
            throw new NotSupportedException("The update service is not available.");
        }
    }
}
