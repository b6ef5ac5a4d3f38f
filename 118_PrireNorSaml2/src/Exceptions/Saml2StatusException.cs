/*
 * Builds its message from the protocol Status through _errors.StatusError and keeps no other
 * state.
 */
using PrireNor.Saml2.Schema.Protocol;

namespace PrireNor.Saml2.Exceptions
{
    public class Saml2StatusException : Saml2Exception
    {
        public Saml2StatusException(Status status) : base(_errors.StatusError(status))
        {
        }
    }
}
