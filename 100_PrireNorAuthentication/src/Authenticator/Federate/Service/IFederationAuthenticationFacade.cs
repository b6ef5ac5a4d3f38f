using PrireNor.Defs.Authentication;

namespace PrireNor.Authentication.Authenticator.Federate.Service {
    /// <summary>
    /// Single entry point that combines the identity-model and metadata services for federation
    /// setup and teardown.
    /// </summary>
    public interface IFederationAuthenticationFacade {
        /// <summary>
        /// Initialize the Federation
        /// </summary>
        /// <returns>return if action was ok.</returns>
        bool InitFederationAuthentication();

        /// <summary>
        /// Returns Federation Options
        /// </summary>
        /// <returns>The Options.</returns>
        IAuthenticationOptions GetFederationAuthenticationConfiguration();

        /// <summary>
        /// Get the domain of account.
        /// </summary>
        string GetDomainName(string account);

        /// <summary>
        /// Get the user name of account.
        /// </summary>
        string GetUserName(string account);

        /// <summary>
        /// Determine if the Federation autenticatio is enabled.
        /// </summary>
        /// <returns></returns>
        bool IsWebFederationAutenticationEnabled();

        /// <summary>
        /// Determines whether [is prirenor federation autentication enabled].
        /// </summary>
        /// <returns></returns>
        bool IsPrirenorFederationAutenticationEnabled();

        /// <summary>
        /// Remove the federation configuration in WebConfig
        /// </summary>
        /// <returns></returns>
        bool RemoveSettingsWebConfig();

        /// <summary>
        /// Disables the federation configuration in WebConfig
        /// </summary>
        /// <returns></returns>
        bool DisableFederationAutoModify();
    }
}
