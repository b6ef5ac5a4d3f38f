/*
 * Carries a validation method's outcome: whether the request is authenticated, and the domain,
 * user name and identity it resolved.
 */
namespace PrireNor.Authentication.SessionValidationMethod
{
    public class SessionValidationMethodResponse
    {
        public bool IsAuthenticated { get; set; }
        public string UserDomain { get; set; }
        public string UserName { get; set; }
        public string UserIdentity { get; set; }
    }
}
