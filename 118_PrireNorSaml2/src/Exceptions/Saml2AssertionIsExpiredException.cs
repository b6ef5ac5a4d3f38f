/*
 * Wraps the _errors.AssertionIsExpiredError message in a Saml2Exception and adds no data.
 */
namespace PrireNor.Saml2.Exceptions
{
    public class Saml2AssertionIsExpiredException : Saml2Exception
    {
        public Saml2AssertionIsExpiredException() : base(_errors.AssertionIsExpiredError)
        {
        }
    }
}
