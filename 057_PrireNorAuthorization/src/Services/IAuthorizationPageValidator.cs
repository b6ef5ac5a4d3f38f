/*
 * Declares page authorization checks for a credential. The log info comes through a delegate, so
 * callers pass a factory instead of a built object.
 */
using Prirenor.Metadata;
using Prirenor.MD.BusinessEntities.Security;
using PrireNor.Defs;
using System;

namespace PrireNor.Authorization.Services
{
    public interface IAuthorizationPageValidator
    {
        bool VerificateAuthorization(ICredential credential, Func<AuthorizationPageLogInfo> authorizationLogInfoProvider, params AuthorizationPages[] pages);

        bool ValidateOnlyOneUserAuthorization(ICredential credential);
    }
}
