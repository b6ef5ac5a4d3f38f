namespace PrireNor.Defs.Authentication
{
    /// <summary>
    /// The OAuth2 options of an authentication method.
    /// </summary>
    public interface IOAuth2Options
    {
    }
}
