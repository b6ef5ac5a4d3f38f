/*
 * Builds its message from the issuer through _errors.CanNotFindMetadataForIdPError and keeps no
 * other state.
 */
namespace PrireNor.Saml2.Exceptions
{
    public class Saml2CanNotFindMetadataForIdPException : Saml2Exception
    {
        public Saml2CanNotFindMetadataForIdPException(string issuer) : base(_errors.CanNotFindMetadataForIdPError(issuer))
        {
        }
    }
}
