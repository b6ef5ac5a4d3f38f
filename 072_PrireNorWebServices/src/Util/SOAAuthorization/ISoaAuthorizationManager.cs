using PrireNor.Defs;

namespace PrireNor.Web.Services.Util.SOAAuthorization
{
    /// <summary>
    /// Interface for authorization service
    /// </summary>
    public interface ISoaAuthorizationManager
    {
        /// <summary>
        /// Validate if the user has access.
        /// </summary>
        /// <param name="credential">Credentials.</param>
        /// <param name="nameService">Name of the service.</param>
        /// <param name="action">The action.</param>
        void ValidateServiceAuthorization(ICredential credential, string nameService, string action);

        /// <summary>
        /// Configurations the exists.
        /// </summary>
        /// <param name="nameService">Name of the service.</param>
        /// <param name="action">The action.</param>
        bool ConfigurationExists(string nameService, string action);
    }
}
