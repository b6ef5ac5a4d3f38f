using System.Web;
using System.Web.Routing;
using System.Web.Services.Protocols;

namespace PrireNor.Web.Services
{
    /// <summary>
    /// Route handler of a web service route (see <see cref="RouteExtensions.MapServiceRoute"/>):
    /// hands the request to the .asmx service at the virtual path.
    /// </summary>
    public class ServiceRouteHandler : IRouteHandler
    {
        private readonly string _virtualPath;

        public ServiceRouteHandler(string virtualPath)
        {
            _virtualPath = virtualPath;
        }

        public IHttpHandler GetHttpHandler(RequestContext requestContext)
        {
            var context = HttpContext.Current;
            return new WebServiceHandlerFactory().GetHandler(context, "*", _virtualPath, context.Server.MapPath(_virtualPath));
        }
    }
}
