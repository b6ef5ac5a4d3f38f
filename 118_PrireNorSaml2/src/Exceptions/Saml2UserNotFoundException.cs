/*
 * Builds its message from the domain and username. It also keeps both as properties that callers
 * can read but not change.
 */
namespace PrireNor.Saml2.Exceptions
{
    public class Saml2UserNotFoundException : Saml2Exception
    {
        public string Domain { get; private set; }

        public string Username { get; private set; }

        public Saml2UserNotFoundException(string domain, string username) : base(_errors.UserNotFoundError(domain, username))
        {
            Domain = domain;
            Username = username;
        }
    }
}
