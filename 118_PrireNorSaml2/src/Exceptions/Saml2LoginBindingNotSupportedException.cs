/*
 * Builds its message from the binding name through _errors.LoginBindingNotSupportedError and keeps
 * no other state.
 */
namespace PrireNor.Saml2.Exceptions
{
    public class Saml2LoginBindingNotSupportedException : Saml2Exception
    {
        public Saml2LoginBindingNotSupportedException(string binding) : base(_errors.LoginBindingNotSupportedError(binding))
        {
        }
    }
}
