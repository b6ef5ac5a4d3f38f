namespace Prirenor.Metadata.Connectors
{
    /// <summary>
    /// How a connector system authenticates; the name is passed on to the connector engine.
    /// </summary>
    public enum AuthenticationType
    {
        None,
        Custom
    }
}
