namespace Prirenor.Metadata.Security.Authentication.Multiple
{
    /// <summary>
    /// One authenticator of a multiple sign-in configuration.
    /// </summary>
    public class Authenticator
    {
    }
}
