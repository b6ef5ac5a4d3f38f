namespace Prirenor.Metadata.Interop.SapCloud
{
    /// <summary>
    /// The HTTP verb of a SAP Cloud action.
    /// </summary>
    public enum HttpMethod
    {
        GET,
        POST,
        PUT,
        PATCH,
        DELETE
    }
}
