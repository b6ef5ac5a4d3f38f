namespace PrireNor.Defs.Authentication {
    /// <summary>
    /// Interface that defines all options to create an authenticator
    /// </summary>
    public interface IAuthenticationOptions {
        /// <summary>
        /// Get the authentication type
        /// </summary>
        Prirenor.MD.Services.Forms.EAuthenticationType AuthenticationType {
            // Decides which authenticator these options build.
            get;
        }

        /// <summary>
        /// Get the authentication subtype
        /// </summary>
        Prirenor.MD.Services.Forms.EAuthenticationSubType AuthenticationSubType {
            // Refines AuthenticationType.
            get;
        }
    }
}
