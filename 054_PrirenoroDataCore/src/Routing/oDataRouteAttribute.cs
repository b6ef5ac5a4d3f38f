/*
 * Marks a controller method with the route path it answers; overriding methods do not inherit this
 * attribute.
 */
using System;

namespace Prirenor.oData.Core.Routing
{
    [AttributeUsage(AttributeTargets.Method, Inherited = false)]
    public class oDataRouteAttribute : Attribute
    {
        public String Path { get; set; }
        public oDataRouteAttribute(String path) {
            Path = path;
        }

    }
}
