/*
 * Builds its message from the certificate subject through _errors.PrivateKeyNotFoundError and
 * keeps no other state.
 */
namespace PrireNor.Saml2.Exceptions
{
    public class Saml2PrivateKeyNotFoundException : Saml2Exception
    {
        public Saml2PrivateKeyNotFoundException(string certificateSubject) : base(_errors.PrivateKeyNotFoundError(certificateSubject))
        {
        }
    }
}
