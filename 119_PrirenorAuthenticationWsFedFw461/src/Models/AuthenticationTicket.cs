using System.Security.Claims;

namespace Prirenor.Authentication.WsFed.Fw461.Models
{
    /// <summary>
    /// What a valid sign-in response gives: the principal read from the token and the properties
    /// sent in wctx.
    /// </summary>
    public class AuthenticationTicket
    {
        public AuthenticationTicket(ClaimsPrincipal principal, AuthenticationProperties properties)
        {
            Principal = principal;
            Properties = properties;
        }

        public ClaimsPrincipal Principal { get; private set; }

        public AuthenticationProperties Properties { get; private set; }
    }
}
