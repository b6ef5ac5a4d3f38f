/*
 * Wraps the _errors.BindingError message in a Saml2Exception and adds no data.
 */
namespace PrireNor.Saml2.Exceptions
{
    public class Saml2BindingException : Saml2Exception
    {
        public Saml2BindingException() : base(_errors.BindingError)
        {
        }
    }
}
