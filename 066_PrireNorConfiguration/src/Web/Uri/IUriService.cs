/*
 * Declares request-level URI and response handling under System.Web, covering size and
 * authentication checks, redirects and flushing. Most members take the current HttpRequest, the
 * HttpResponse or both.
 */
using PrireNor.Defs.Authentication;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Web;

namespace PrireNor.Configuration.Web.Uri
{
    public interface IUriService
    {
        string GetProtocol();
        string RedirectIISApplicationPath(HttpRequest request, HttpResponse response);
        string CheckRequestSize(HttpRequest request, HttpResponse response);
        /// <summary>
        /// Receives the non-generic IDictionary of context items separately from the HttpContext,
        /// and reports its outcome as an AuthenticationError.
        /// </summary>
        AuthenticationError CheckRequestAuthenticationError(IDictionary contextItems, HttpRequest request, HttpResponse response, HttpContext currentContext);
        void CheckFederateRedirectRequest(HttpContext context);
        int GetRequestContextLength(HttpRequest request);
        int GetMaxRequestLength();
        string GetApplicationPathRequest(HttpRequest request);
        string GetRawUrlRequest(HttpRequest request);
        void SetRedirectResponse(HttpResponse response, string uriRedirect);
        void FlushResponse(HttpResponse response);
    }
}
