namespace PrireNor.Saml2.Configuration
{
    /// <summary>
    /// The SAML 2.0 bindings the service provider speaks. The values are the stored bindingSSO /
    /// bindingSLO options (1 when not set).
    /// </summary>
    public enum FederationBindingProtocol
    {
        Redirect = 1,
        Post = 2
    }
}
