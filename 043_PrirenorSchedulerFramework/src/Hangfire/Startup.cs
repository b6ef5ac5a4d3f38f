using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.Injection;
using ServiceLocator = Prirenor.Injection.ServiceLocator;
using Prirenor.Metadata.Configuration;
using Prirenor.Settings;
using DashboardOptions = Hangfire.DashboardOptions; // only this: Hangfire's UseHangfireDashboard takes the real (unserved) Owin's IAppBuilder; stubs/Owin mounts it
using Hangfire.Dashboard;
using Owin;

namespace Prirenor.Scheduler.Framework.Hangfire
{
    /// <summary>
    /// Represent the Startup Project
    /// </summary>
    public class Startup
    {        
        /// <summary>
        /// Configures the specified application.
        /// </summary>
        /// <param name="app">The application.</param>
        public void Configuration(IAppBuilder app = null)
        {
            // Mode "2" is treated as distributed; any other value, or a null or blank one, skips
            // the dashboard entirely.
            string typeMode = ServiceLocator.GlobalLazyComponentForLegacyCode<IPrirenorInfoManager>.Service.GetValue(PrirenorInfoKeys.SchedulerMode, null, false);
            //Check that the owin is not null and the mode is distribute
            if (app != null && !string.IsNullOrWhiteSpace(typeMode) && typeMode == "2")
            {
                //Enable de Hangfire dashboard
                bool defaultEnableHangfire = CConfiguration.DefaultConfiguration.ProviderType == EProviderType.SqlServer;
                if (CSettingsFactory.GetBoolean("EnableSchedulerMonitor", defaultEnableHangfire))
                {
                    // The dashboard is mounted only when "EnableSchedulerMonitor" is true; its
                    // default is true only for a SQL Server provider, so other providers need the
                    // setting turned on explicitly.
                    app.UseHangfireDashboard("/schedulerMonitor", new DashboardOptions
                    {
                        Authorization = new[] { new HangfireAuthFilter() },
                        IsReadOnlyFunc = (DashboardContext context) =>
                        {
                            // Read on every dashboard request, so changing the setting takes
                            // effect without restarting; a missing setting keeps the dashboard
                            // read-only.
                            bool isReadOnly = CSettingsFactory.GetBoolean("SchedulerMonitorReadOnly", true);
                            return isReadOnly;
                        }
                    });
                }
            }
        }
    }
}
