/*
 * Wraps the _errors.UnknownIDPError message in a Saml2Exception and adds no data.
 */
namespace PrireNor.Saml2.Exceptions
{
    public class Saml2UnknownIDPException : Saml2Exception
    {
        public Saml2UnknownIDPException() : base(_errors.UnknownIDPError)
        {
        }
    }
}
