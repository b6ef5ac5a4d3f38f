/*
 * Builds its message from the session timeout in minutes. It stores the assertion ID in the
 * inherited AssertionId, which stays out of the message.
 */
namespace PrireNor.Saml2.Exceptions
{
    public class Saml2InvalidSessionTimeException : Saml2Exception
    {
        public Saml2InvalidSessionTimeException(int sessionTimeoutInMinutes, string assertionId) : base(_errors.InvalidSessionTimeError(sessionTimeoutInMinutes))
        {
            AssertionId = assertionId;
        }
    }
}
