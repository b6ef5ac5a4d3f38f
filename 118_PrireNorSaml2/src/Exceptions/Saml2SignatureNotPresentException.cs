/*
 * Wraps the _errors.SignatureNotPresentError message in a Saml2Exception and adds no data.
 */
namespace PrireNor.Saml2.Exceptions
{
    public class Saml2SignatureNotPresentException : Saml2Exception
    {
        public Saml2SignatureNotPresentException() : base(_errors.SignatureNotPresentError)
        {
        }
    }
}
