/*
 * Registers a named route that hands requests to a ServiceRouteHandler for the given virtual path.
 * A route already registered under that name is reused.
 */
using System;
using System.Web.Routing;

namespace PrireNor.Web.Services
{
    /// <summary>
    /// Extension methods to configure service routes.
    /// </summary>
    public static class RouteExtensions {
        /// <summary>
        /// Maps a web service route.
        /// </summary>
        public static Route MapServiceRoute(this RouteCollection routes, string routeName, string url, string virtualPath) {
            if (routes == null) {
                throw new ArgumentNullException("routes");
            }
            
            // An existing route with this name is returned unchanged, even when its url or path
            // differ, so repeated calls never add a duplicate.
            var route = routes[routeName] as Route;
            if (route == null) {
                // The route's controller and action defaults are both null.
                route = new Route(url, new RouteValueDictionary((new { controller = (string)null, action = (string)null })), 
                    new ServiceRouteHandler(virtualPath));
                routes.Add(routeName, route);                
            }
            return route;
        }
    }
}
