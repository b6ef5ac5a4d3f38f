/*
 * Wraps the _errors.LogoutRequestIsMalformedError message in a Saml2Exception and adds no data.
 */
namespace PrireNor.Saml2.Exceptions
{
    public class Saml2LogoutRequestIsMalformedException : Saml2Exception
    {
        public Saml2LogoutRequestIsMalformedException() : base(_errors.LogoutRequestIsMalformedError)
        {
        }
    }
}
