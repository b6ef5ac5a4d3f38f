namespace PrireNor.Saml2.Configuration
{
    /// <summary>
    /// One IdP endpoint: its binding and URL. ForceProtocolBinding (the ProtocolBinding to ask
    /// for in the AuthnRequest) and IdpTokenAccessor (the type name of an ISaml2IdpTokenAccessor
    /// that reads the IdP's own token out of each assertion) apply to configured endpoints only.
    /// </summary>
    public class IDPEndPointElement
    {
        public FederationBindingProtocol Binding { get; set; }

        public string Url { get; set; }

        public string ForceProtocolBinding { get; set; }

        public string IdpTokenAccessor { get; set; }
    }
}
