using System.Security.Cryptography.X509Certificates;

namespace PrireNor.Saml2.Schema.Metadata
{
    /// <summary>
    /// A md:KeyDescriptor of the IdP: its use (null when the metadata gives none, which means
    /// both) and the certificate of its ds:KeyInfo.
    /// </summary>
    public class KeyDescriptor
    {
        public KeyTypes? Use { get; set; }

        public X509Certificate2 Certificate { get; set; }
    }
}
