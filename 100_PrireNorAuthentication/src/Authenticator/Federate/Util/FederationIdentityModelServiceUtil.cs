/*
 * Builds a FederationUserModel from the current ASP.NET request principal: its identity's
 * authentication type and a domain-and-user name from AuthenticationTools. When there is no
 * principal or no identity, both fields are left null.
 */
using System.Security.Claims;
using System.Security.Principal;
using System.Web;
using Prirenor.Injection.Attributes;
using PrireNor.Defs.Authentication;
using PrireNor.Authentication.Authenticator.Federate.Model;

namespace PrireNor.Authentication.Authenticator.Federate.Util
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    internal class FederationIdentityModelServiceUtil : IFederationIdentityModelServiceUtil
    {
        public FederationUserModel GetContextVariables()
        {
            FederationUserModel federationUserModel = new FederationUserModel();
            // HttpContext.Current is read without a check, so this must run inside an HTTP
            // request. The nested checks only cover a missing user or identity.
            if (HttpContext.Current.User != null)
            {
                if (HttpContext.Current.User.Identity != null)
                {
                    federationUserModel.AuthenticationType = HttpContext.Current.User.Identity.AuthenticationType;
                    federationUserModel.UserName = AuthenticationTools.GetDomainAndUsernameFromPrincipal(HttpContext.Current.User);
                }
                else
                {
                    federationUserModel.AuthenticationType = null;
                    federationUserModel.UserName = null;
                }
            }
            else
            {
                federationUserModel.AuthenticationType = null;
                federationUserModel.UserName = null;
            }
            return federationUserModel;
        }
    }
}
