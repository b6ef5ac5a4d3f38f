/*
 * Wraps the _errors.EncryptionCertificateNotFoundError message in a Saml2Exception and adds no
 * data.
 */
namespace PrireNor.Saml2.Exceptions
{
    public class Saml2EncryptionCertificateNotFoundException : Saml2Exception
    {
        public Saml2EncryptionCertificateNotFoundException() : base(_errors.EncryptionCertificateNotFoundError)
        {
        }
    }
}
