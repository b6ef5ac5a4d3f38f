/*
 * Checks whether the current request's credential may reach the given pages. It resolves the
 * authentication and page-validation services through the global lazy locator. It returns early
 * when the single-user check passes, and otherwise marks the response 403 and throws if page
 * verification fails.
 */
using PrireNor.Authentication.Service;
using PrireNor.Authorization.Services;
using PrireNor.Defs;
using Prirenor.Injection.Attributes;
using Prirenor.Metadata;
using Prirenor.MD.BusinessEntities.Security;
using System;
using System.Web;

namespace PrireNor.UI.Authorization
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    internal class AuthorizationAjaxValidator : IAuthorizationAjaxValidator
    {
        public void CheckUserAuthorization(IHttpResponse response, Func<AuthorizationPageLogInfo> authorizationLogInfoProvider, params AuthorizationPages[] pages)
        {
            ICredential credential = Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IAuthenticationService>.Service.GetCurrentCredential(HttpContext.Current);
            IAuthorizationPageValidator authorization = Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IAuthorizationPageValidator>.Service;

            // A true result skips page verification entirely, so the log-info provider is not
            // passed on or used.
            if (authorization.ValidateOnlyOneUserAuthorization(credential))
            {
                return;
            }

            if (!authorization.VerificateAuthorization(credential, authorizationLogInfoProvider, pages))
            {
                // The status is set before throwing so the response already carries 403 when the
                // exception leaves the call.
                response.SetStatusCode(403);
                throw new Exception();
            }
        }
    }
}
