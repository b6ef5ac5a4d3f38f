/*
 * Guards classic ASP.NET handlers with the same authorization filter the REST actions use, and
 * writes the JSON error when it refuses. ValidateSecurity wraps the handler's runtime type in a
 * RestActionContext flagged as an ASHX resource and returns the filter's verdict. After a refusal,
 * BuildUnauthorizedResponse builds an HttpResponseModel from the "AUTHENTICATION_ERROR" request
 * item, or from a fixed JSON body when that item is absent, and writes the model back to the
 * response. HandlerSecurityServiceLocator exposes IHandlerSecurity through
 * GlobalLazyComponentForLegacyCode for code that does not use constructor injection.
 */
using Prirenor.Injection.ServiceLocator;
using Prirenor.Web.RestServices.Framework.Security;
using Prirenor.Web.RestServices.Framework.GenericRestHandler.Models;
using Prirenor.Web.RestServices.Framework.UrlResolution.Definitions.Models;
using Prirenor.Injection.Attributes;
using System.Collections.Generic;
using System.Text;
using System.Web;

namespace PrireNor.Web.Services.Rest.Security
{
    /// <summary>
    /// Check if context or handler can execute.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.InstancePerDependency)]
    class HandlerSecurity : IHandlerSecurity
    {
        /// <summary>
        /// Call authorization filter.
        /// </summary>
        readonly IRestAuthorizationFilter _authorizationFilter;

        public HandlerSecurity(IRestAuthorizationFilter authorizationFilter)
        {
            _authorizationFilter = authorizationFilter;
        }

        /// <summary>
        /// Verify security.
        /// </summary>
        /// <param name="context">Http context.</param>
        /// <param name="handler">Http handler.</param>
        /// <returns>Validated context</returns>
        public bool ValidateSecurity(HttpContext context, IHttpHandler handler)
        {
            RestActionContext restActionContext = new RestActionContext();
            // HandlerType and ClassContainer both get the concrete handler type and Method is not
            // assigned, so only class-level attributes on the handler can decide access. The ASHX
            // flag makes the filter build its cache key from the handler's full type name alone.
            restActionContext.HandlerType = handler.GetType();
            restActionContext.ClassContainer = handler.GetType();
            restActionContext.IsAshxHandlerResource = true;

            return _authorizationFilter.OnAuthorization(restActionContext, context);
        }

        public void BuildUnauthorizedResponse(HttpContext context)
        {
            // The body is built first and written afterwards, so the status code and headers
            // already on the response carry through unchanged.
            HttpResponseModel errorResponse = BuildUnauthorizedErrorResponse(context);
            FillResponse(context, errorResponse);
        }

        private HttpResponseModel BuildUnauthorizedErrorResponse(HttpContext httpContext)
        {
            // An upstream step may store a specific error text under this key. A missing key gives
            // null, while a value that is not a string makes the cast throw.
            string authenticatedError = (string)httpContext.Items["AUTHENTICATION_ERROR"];

            if (authenticatedError == null)
            {
                authenticatedError = GetUserAuthenticatedErrorResponse();
            }

            // Content type and status code are copied from the current response, so whatever
            // status an earlier step set is kept.
            HttpResponseModel errorResponse = new HttpResponseModel
            {
                ContentType = httpContext.Response.ContentType,
                Content = Encoding.UTF8.GetBytes(authenticatedError),
                HttpStatusCode = httpContext.Response.StatusCode
            };

            // Every header already on the response is copied into the model's Headers dictionary,
            // and FillResponse later adds these headers back.
            foreach (var headerKey in httpContext.Response.Headers.AllKeys)
            {
                errorResponse.Headers.Add(headerKey, httpContext.Response.Headers.Get(headerKey));
            }

            return errorResponse;
        }

        private string GetUserAuthenticatedErrorResponse()
        {
            return @"{""status"":""error"",""code"":""AUTHENTICATION_ERROR"",""type"":""UnauthorizedUser"",""message"":""The user is not authenticated""}";
        }

        /// <summary>
        /// Construye la respuesta que será retornada a través del manejador rest
        /// </summary>
        /// <param name="context"></param>
        /// <param name="responseModel"></param>
        private void FillResponse(HttpContext context, HttpResponseModel responseModel)
        {
            //Si la respuesta es personalizada, no se construye la respuesta
            if (responseModel.IsCustomResponse)
            {
                // A custom response is left untouched: nothing is written.
                return;
            }
            context.Response.ContentType = responseModel.ContentType;
            foreach (KeyValuePair<string, string> headerInfo in responseModel.Headers)
            {
                context.Response.AddHeader(headerInfo.Key, headerInfo.Value);
            }
            context.Response.ContentEncoding = Encoding.UTF8;

            if (responseModel.Content != null)
            {
                // The bytes go straight to the output stream, with no Content-Length set here. A
                // null Content writes no body but still applies the content type, headers and
                // encoding.
                context.Response.OutputStream.Write(responseModel.Content, 0, responseModel.Content.Length);
            }
        }
    }

    /// <summary>
    /// HandlerSecurity Service Locator 
    /// </summary>
    class HandlerSecurityServiceLocator : GlobalLazyComponentForLegacyCode<IHandlerSecurity>
    {
    }
}
