namespace PrireNor.Saml2.Configuration
{
    /// <summary>
    /// This service provider: ID is its entity id, the Issuer of every message it sends.
    /// </summary>
    public class ServiceProviderElement
    {
        public string ID { get; set; }
    }
}
