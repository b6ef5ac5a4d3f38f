using System.Web;

namespace Prirenor.Web.RestServices.Framework.GenericRestHandler.Models
{
    /// <summary>
    /// Enhance the HttpRequestModel functionality, let us obtain the full HttpContext in scenarios
    /// where we need to obtain information from HttpApplication.
    /// </summary>
    public interface ICustomHttpRequestModel
    {
        /// <summary>
        /// Gets or sets the HTTP context.
        /// </summary>
        HttpContext FullHttpContext { get; set; }
    }
}
