// Stand-in for Hangfire.AppBuilderExtensions.UseHangfireDashboard (Hangfire.Core), whose
// signature takes the real Owin package's IAppBuilder; the Owin package is not served, so this
// stand-in Owin assembly mounts the dashboard itself. It maps the path as Owin's Map does
// (the matched part moves from owin.RequestPath to owin.RequestPathBase) and hands the request
// on to Hangfire.Core's own dashboard middleware.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Hangfire;
using Hangfire.Dashboard;

namespace Owin
{
    using AppFunc = Func<IDictionary<string, object>, Task>;

    public static class HangfireDashboardExtensions
    {
        public static IAppBuilder UseHangfireDashboard(this IAppBuilder builder, string pathMatch, DashboardOptions options)
        {
            if (builder == null) throw new ArgumentNullException(nameof(builder));
            if (pathMatch == null) throw new ArgumentNullException(nameof(pathMatch));

            var dashboard = MiddlewareExtensions.UseHangfireDashboard(options ?? new DashboardOptions(), JobStorage.Current, DashboardRoutes.Routes, null);
            string prefix = pathMatch.TrimEnd('/');

            return builder.Use(new Func<AppFunc, AppFunc>(next =>
            {
                AppFunc mounted = dashboard(next);
                return env =>
                {
                    string path = env.TryGetValue("owin.RequestPath", out var p) ? (string)p : string.Empty;
                    bool match = path.StartsWith(prefix, StringComparison.OrdinalIgnoreCase)
                                 && (path.Length == prefix.Length || path[prefix.Length] == '/');
                    if (!match) return next(env);

                    string pathBase = env.TryGetValue("owin.RequestPathBase", out var b) ? (string)b : string.Empty;
                    env["owin.RequestPathBase"] = pathBase + prefix;
                    env["owin.RequestPath"] = path.Substring(prefix.Length);
                    return mounted(env).ContinueWith(t =>
                    {
                        env["owin.RequestPathBase"] = pathBase;
                        env["owin.RequestPath"] = path;
                        return t;
                    }).Unwrap();
                };
            }));
        }
    }
}
