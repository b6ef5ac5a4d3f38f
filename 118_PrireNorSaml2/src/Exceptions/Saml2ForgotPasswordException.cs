/*
 * Builds its message from the protocol Status through _errors.ForgotPasswordError and keeps no
 * other state.
 */
using PrireNor.Saml2.Schema.Protocol;

namespace PrireNor.Saml2.Exceptions
{
    public class Saml2ForgotPasswordException : Saml2Exception
    {
        public Saml2ForgotPasswordException(Status status) : base(_errors.ForgotPasswordError(status))
        {
        }
    }
}
