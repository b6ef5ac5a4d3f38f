using PrireNor.Saml2.Schema.Metadata;

namespace PrireNor.Saml2.Configuration
{
    /// <summary>
    /// The identity provider: its entity id, its metadata (null when the metadata file cannot be
    /// found) and the SSO/SLO endpoints configured over the metadata ones (null when none is
    /// configured: the metadata decides).
    /// </summary>
    public class IdPEndPoint
    {
        public string Id { get; set; }

        public Saml2MetadataDocument metadata { get; set; }

        public IDPEndPointElement SSOEndpoint { get; set; }

        public IDPEndPointElement SLOEndpoint { get; set; }
    }
}
