/*
 * Carries a user name and authentication type read from the current request.
 */
namespace PrireNor.Authentication.Authenticator.Federate.Model
{
    public class FederationUserModel
    {
        public string UserName { get; set; }

        public string AuthenticationType { get; set; }
    }
}
