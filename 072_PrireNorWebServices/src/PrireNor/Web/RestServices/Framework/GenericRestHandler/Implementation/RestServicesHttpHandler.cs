namespace Prirenor.Web.RestServices.Framework.GenericRestHandler.Implementation
{
    using System;
    using System.IO;
    using System.Web;
    using System.Web.SessionState;
    using GenericRestHandler.Interfaces;
    using GenericRestHandler.Models;
    using PrireNor.Web.Services.Rest.Base;
    using Security;

    /// <summary>
    /// The web application's entry for "/Handlers/*" (registered in web.config): hands the request to the
    /// configured <see cref="IRestServicesHandler"/> with the configured authorization filter, and writes
    /// its response unless the handler already wrote it (a custom response). It is a site page, as the
    /// handlers' controllers take their business objects from the request's current handler (a CSite).
    /// </summary>
    public class RestServicesHttpHandler : PrireNor.UI.WFBiz.CSite, IHttpHandler, IRequiresSessionState
    {
        public override void ProcessRequest(HttpContext context)
        {
            var request = context.Request;
            var requestModel = new HttpRequestModel
            {
                HttpMethod = request.HttpMethod,
                // "~/Handlers/Render" -> "/Handlers/Render", whatever the application's virtual path.
                UrlPath = VirtualPathUtility.ToAppRelative(request.Path, request.ApplicationPath).Substring(1),
                Body = new Lazy<string>(() => new StreamReader(request.InputStream, request.ContentEncoding).ReadToEnd()),
                Form = new Lazy<System.Collections.Specialized.NameValueCollection>(() => request.Form),
                QueryString = new Lazy<System.Collections.Specialized.NameValueCollection>(() => request.QueryString),
                CustomRequestModel = new BasicRequestInfo { FullHttpContext = context }
            };

            var responseModel = RestServicesHandlerServiceLocator.Service.ProcessRequest(requestModel, RestAuthorizationFilterServiceLocator.Service, null);
            if (responseModel.IsCustomResponse)
            {
                return;
            }
            context.Response.StatusCode = responseModel.HttpStatusCode;
            context.Response.ContentType = responseModel.ContentType;
            foreach (var header in responseModel.Headers)
            {
                context.Response.AddHeader(header.Key, header.Value);
            }
            if (responseModel.Content != null)
            {
                context.Response.OutputStream.Write(responseModel.Content, 0, responseModel.Content.Length);
            }
        }
    }
}
