using PrireNor.Defs.Authentication;

namespace PrireNor.Authentication.Authenticator.Federate.Service {
    /// <summary>
    /// LoadMetadata builds the federation options from the metadata.
    /// </summary>
    public interface IFederationMetadataService {
        /// <summary>
        /// Reads the federation metadata.
        /// </summary>
        /// <returns>The federation options</returns>
        IAuthenticationOptions LoadMetadata();

        /// <summary>
        /// Determines whether [is prirenor federation autentication enabled].
        /// </summary>
        /// <returns></returns>
        bool IsPrirenorFederationAutenticationEnabled();
    }
}
