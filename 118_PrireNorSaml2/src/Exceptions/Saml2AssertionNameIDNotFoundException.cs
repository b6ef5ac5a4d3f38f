/*
 * Wraps the _errors.AssertionNameIDNotFoundError message in a Saml2Exception and adds no data.
 */
namespace PrireNor.Saml2.Exceptions
{
    public class Saml2AssertionNameIDNotFoundException : Saml2Exception
    {
        public Saml2AssertionNameIDNotFoundException() : base(_errors.AssertionNameIDNotFoundError)
        {
        }
    }
}
