namespace Prirenor.Metadata.Connectors
{
    /// <summary>
    /// The HTTP verb of a REST connector action; the name is passed on to the connector engine.
    /// </summary>
    public enum HttpOperation
    {
        GET,
        POST,
        PUT,
        DELETE
    }
}
