namespace Prirenor.Metadata.Security.Authentication
{
    /// <summary>
    /// An authentication method of the catalog, from which the options builders make the sign-in options.
    /// </summary>
    public interface IAuthenticationMethod
    {
    }
}
