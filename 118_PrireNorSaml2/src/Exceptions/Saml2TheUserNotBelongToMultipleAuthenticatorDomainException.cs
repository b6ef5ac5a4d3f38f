/*
 * Builds its message from the active domain, the domain and the username. Only the domain and
 * username are kept as properties, which callers can read but not change, so the active domain is
 * found only in the message text.
 */
namespace PrireNor.Saml2.Exceptions
{
    public class Saml2TheUserNotBelongToMultipleAuthenticatorDomainException : Saml2Exception
    {
        public string Domain { get; private set; }

        public string Username { get; private set; }

        public Saml2TheUserNotBelongToMultipleAuthenticatorDomainException(string activeDomain, string domain, string username) : base(_errors.UserNotBelongToMultipleAuthenticatorDomainError(activeDomain, domain, username))
        {
            Domain = domain;
            Username = username;
        }
    }
}
