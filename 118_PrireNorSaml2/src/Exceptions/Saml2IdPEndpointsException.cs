/*
 * Wraps the _errors.IdPEndpointsError message in a Saml2Exception and adds no data.
 */
namespace PrireNor.Saml2.Exceptions
{
    public class Saml2IdPEndpointsException : Saml2Exception
    {
        public Saml2IdPEndpointsException() : base(_errors.IdPEndpointsError)
        {
        }
    }
}
