namespace Prirenor.Metadata.Authentication.OAuth2
{
    /// <summary>
    /// How the lifetime of an OAuth2 token is counted.
    /// </summary>
    public enum TokenLifetimeType
    {
        Absolute,
        SlidingExpiration
    }
}
