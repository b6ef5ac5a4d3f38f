/*
 * Wraps the _errors.EncryptionKeyNotFoundError message in a Saml2Exception and adds no data.
 */
namespace PrireNor.Saml2.Exceptions
{
    public class Saml2EncryptionKeyNotFoundException : Saml2Exception
    {
        public Saml2EncryptionKeyNotFoundException() : base(_errors.EncryptionKeyNotFoundError)
        {
        }
    }
}
