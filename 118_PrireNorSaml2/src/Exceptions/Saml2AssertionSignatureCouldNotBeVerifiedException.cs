/*
 * Wraps the _errors.AssertionSignatureCouldNotBeVerifiedError message in a Saml2Exception and
 * carries no further data.
 */
namespace PrireNor.Saml2.Exceptions
{
    public class Saml2AssertionSignatureCouldNotBeVerifiedException : Saml2Exception
    {
        public Saml2AssertionSignatureCouldNotBeVerifiedException() : base(_errors.AssertionSignatureCouldNotBeVerifiedError)
        {
        }
    }
}
