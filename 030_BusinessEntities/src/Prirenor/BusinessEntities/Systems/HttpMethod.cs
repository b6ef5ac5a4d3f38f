namespace PrireNor.BusinessEntities.Systems
{
    /// <summary>
    /// Defines available HTTP methods
    /// </summary>
    public enum HttpMethod
    {
        /// <summary>
        /// GET is 0 and is the default of an unset field. Reordering these members changes any
        /// stored numbers.
        /// </summary>
        GET,
        POST,
        PUT,
        DELETE
    }
}
