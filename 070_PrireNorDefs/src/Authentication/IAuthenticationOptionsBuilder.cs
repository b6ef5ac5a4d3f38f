using Prirenor.Metadata.Security.Authentication;

namespace PrireNor.Defs.Authentication 
{ 

    /// <summary>
    /// Interface that defines the behavior for a builder that creates the required options to make the authentication process
    /// </summary>
    public interface IAuthenticationOptionsBuilder 
    { 

        /// <summary>
        /// Specifies all values to be evaluated in the authentication process
        /// </summary>
        IAuthenticationOptions Options 
        {
            // Options built by the last BuildOptions call.
            get;
        }

        /// <summary>
        /// Specifies the authentication type for the options returned
        /// </summary>
        string MethodName 
        {
            // Name of the authentication method.
            get;
        }

        /// <summary>
        /// Creates the required options to make the authentication process throw the specified authentication method
        /// </summary>
        IAuthenticationOptions BuildOptions(IAuthenticationMethod method);

        /// <summary>
        /// Builds the OAuth2-specific options for the given method, alongside the general
        /// BuildOptions.
        /// </summary>
        IOAuth2Options BuildOAuth2Options(IAuthenticationMethod method);
    }
}
