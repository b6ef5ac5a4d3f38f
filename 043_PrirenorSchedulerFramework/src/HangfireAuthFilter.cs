/*
 * Decides whether a request may open the Hangfire dashboard, reading the user from the OWIN
 * environment key "server.User".
 */
using Hangfire.Dashboard;

namespace Prirenor.Scheduler.Framework
{
    public class HangfireAuthFilter : IDashboardAuthorizationFilter
    {
        public bool Authorize(DashboardContext context)
        {
            // A read-only dashboard stays open to every request; one that can change jobs needs a
            // user the host authenticated.
            object user;
            // Because && binds tighter than ||, a read-only dashboard skips the user lookup
            // entirely.
            return context.IsReadOnly || context.GetOwinEnvironment().TryGetValue("server.User", out user) && (user as System.Security.Principal.IPrincipal)?.Identity?.IsAuthenticated == true;
        }
    }
}
