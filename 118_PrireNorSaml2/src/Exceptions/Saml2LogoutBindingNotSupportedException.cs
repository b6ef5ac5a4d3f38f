/*
 * Builds its message from the binding name through _errors.LogoutBindingNotSupportedError and
 * keeps no other state.
 */
namespace PrireNor.Saml2.Exceptions
{
    public class Saml2LogoutBindingNotSupportedException : Saml2Exception
    {
        public Saml2LogoutBindingNotSupportedException(string binding) : base(_errors.LogoutBindingNotSupportedError(binding))
        {
        }
    }
}
