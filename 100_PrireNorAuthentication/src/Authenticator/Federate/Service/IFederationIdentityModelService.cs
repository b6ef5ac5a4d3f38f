namespace PrireNor.Authentication.Authenticator.Federate.Service
{
    /// <summary>
    /// Splits federated account names into a domain part and a user part.
    /// </summary>
    public interface IFederationIdentityModelService
    {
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
    }
}
