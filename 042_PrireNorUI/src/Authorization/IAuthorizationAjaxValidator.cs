/*
 * Contract for validating a request's access to pages; the implementation above answers denial
 * with status 403 and an exception.
 */
using PrireNor.Authorization.Services;
using Prirenor.MD.BusinessEntities.Security;
using PrireNor.Defs;
using Prirenor.Metadata;
using System;

namespace PrireNor.UI.Authorization
{
    public interface IAuthorizationAjaxValidator
    {
        void CheckUserAuthorization(IHttpResponse response, Func<AuthorizationPageLogInfo> authorizationLogInfoProvider, params AuthorizationPages[] pages);
    }
}
