namespace Prirenor.Authentication.WsFed.Fw461.Models
{
    /// <summary>
    /// Settings of the WS-Federation passive client: the relying party (Realm, sent as wtrealm and
    /// checked as the token audience), the address the identity provider posts the token back to
    /// (Wreply) and where its federation metadata is read (an http(s) address or a file path).
    /// </summary>
    public class WSFederateOptions
    {
        public string Realm { get; set; }

        public string FederationMetadataLocation { get; set; }

        public string Wreply { get; set; }
    }
}
