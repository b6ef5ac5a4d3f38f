namespace Prirenor.Metadata.Connectors
{
    /// <summary>
    /// A named authentication of a connector's system definition.
    /// </summary>
    public class Authentication
    {
        public string Name { get; set; }

        public AuthenticationType AuthenticationType { get; set; }
    }
}
