/*
 * Wraps the _errors.AssertionNotFoundInRequestError message in a Saml2Exception and adds no data.
 */
namespace PrireNor.Saml2.Exceptions
{
    public class Saml2AssertionNotFoundInRequestException : Saml2Exception
    {
        public Saml2AssertionNotFoundInRequestException() : base(_errors.AssertionNotFoundInRequestError)
        {
        }
    }
}
