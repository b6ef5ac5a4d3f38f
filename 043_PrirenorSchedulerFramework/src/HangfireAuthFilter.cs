using Hangfire.Dashboard;

namespace Prirenor.Scheduler.Framework
{
    public class HangfireAuthFilter : IDashboardAuthorizationFilter
    {
        public bool Authorize(DashboardContext context)
        {
            return true;
        }
    }
}
