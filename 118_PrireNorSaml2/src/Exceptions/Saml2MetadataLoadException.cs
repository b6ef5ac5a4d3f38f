/*
 * Wraps the _errors.MetadataLoadError message in a Saml2Exception and adds no data.
 */
namespace PrireNor.Saml2.Exceptions
{
    public class Saml2MetadataLoadException : Saml2Exception
    {
        public Saml2MetadataLoadException() : base(_errors.MetadataLoadError)
        {
        }
    }
}
