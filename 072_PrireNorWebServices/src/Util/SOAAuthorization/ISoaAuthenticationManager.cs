using PrireNor.Defs;

namespace PrireNor.Web.Services.Util.SOAAuthorization
{
    /// <summary>
    /// Interface for authentication service
    /// </summary>
    public interface ISoaAuthenticationManager
    {
        /// <summary>
        /// Gets the user credentials from header.
        /// </summary>
        /// <param name="UserCredentials">The user credentials.</param>
        ICredential GetUserCredentialsFromHeader(string UserCredentials);
    }
}
