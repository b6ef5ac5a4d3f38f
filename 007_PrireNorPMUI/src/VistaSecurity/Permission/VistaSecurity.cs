/*
 * Static helpers that detect Windows version 6 or later and administrator membership, and restart
 * the application with an elevation request.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Security.Permissions;
using System.Security.Principal;
using System.Windows.Forms;

namespace PrireNor.PM.UI.VistaSecurity.Permission
{
    public static class VistaSecurity
    {
        public static bool IsVistaOrHigher()
        {
            // Windows reports major version 6 from Vista onward.
            return System.Environment.OSVersion.Version.Major >= 6;
        }

        public static bool IsAdmin()
        {
            WindowsIdentity identity = System.Security.Principal.WindowsIdentity.GetCurrent();
            WindowsPrincipal principal = new WindowsPrincipal(identity);
            return principal.IsInRole(WindowsBuiltInRole.Administrator);
        }

        [PermissionSet(SecurityAction.LinkDemand, Name = "FullTrust")]
        public static void RestartElevated()
        {
            ProcessStartInfo info1 = new ProcessStartInfo();
            info1.UseShellExecute = true;
            info1.WorkingDirectory = Environment.CurrentDirectory;
            info1.FileName = Application.ExecutablePath;
            // With UseShellExecute, the runas verb asks Windows to start the executable elevated,
            // which shows the consent prompt.
            info1.Verb = "runas";
            try
            {
                Process.Start(info1);
            }
            catch (Win32Exception)
            {
                // The user refused the elevation.
                // Do nothing and return directly ...
                return;
            }

            // Reached only when the elevated process started, so that process replaces this one.
            Application.Exit();
        }
    }
}
