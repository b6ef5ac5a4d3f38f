using Prirenor.Injection.Attributes;
using Prirenor.Injection.ServiceLocator;

using PrireNor.Authentication.Service;
using PrireNor.Defs;

using System;
using System.Web;

namespace PrireNor.Web.Services.Util.SOAAuthorization
{

    /// <summary>
    /// Provides access to the SOA authentication manager
    /// </summary>
    public class SoaAuthenticationManagerServiceLocator : GlobalLazyComponentForLegacyCode<ISoaAuthenticationManager>
    { }

    /// <summary>
    /// Provides access to the SOA authorization manager
    /// </summary>
    public class SoaAuthorizationManagerServiceLocator : GlobalLazyComponentForLegacyCode<ISoaAuthorizationManager>
    { }

    /// <summary>
    /// Handles the HttpRequests for all the SOA Services 
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
    internal class SoaAuthenticationManager : ISoaAuthenticationManager
    {
        private readonly IAuthenticationService _authentication;

        public SoaAuthenticationManager(IAuthenticationService authentication)
        {
            _authentication = authentication;
        }

        /// <summary>
        /// Gets the user credentials from the SOA-Authentication header of the http request.
        /// </summary>
        /// <returns>The user Credentials</returns>
        public ICredential GetUserCredentialsFromHeader(string UserCredentials)
        {
            try
            {
                ICredential processingUser = null;
                // The header must split into exactly three parts, or a 401 is thrown before any
                // password check is made.
                string[] tokenCredentials = GetUserTokenCredentialsBy(UserCredentials);
                // The first two parts are used to load the credential after the three-part check
                // passes.
                if (_authentication.PrirenorAuthenticatorCheckerPassword(tokenCredentials[0], tokenCredentials[1], tokenCredentials[2]))
                {
                    processingUser = _authentication.LoadCredential(tokenCredentials[0], tokenCredentials[1]);
                }
                // Returns null when the check fails, and the caller turns that into a 401.
                return processingUser;
            }
            catch (Exception e)
            {
                // Rethrowing the caught variable resets the stack trace to this point.
                throw e;
            }
        }

        /// <summary>
        /// Parse the SOA-Authentication http request header to find the tokens username:password
        /// </summary>
        /// <param name="userCredentials">The decoded header content</param>
        /// <returns>A string[] with the username and password</returns>
        private string[] GetUserTokenCredentialsBy(string userCredentials)
        {
            // Both '/' and ':' are separators and empty parts are dropped, so "a//b:c" still gives
            // three parts.
            string[] tokenCredentials = userCredentials.Split(new char[] { '/', ':' }, StringSplitOptions.RemoveEmptyEntries);
            if (tokenCredentials.Length == 3)
            {
                return tokenCredentials;
            }
            else
            {
                throw new HttpException(401, "Authentication error");
            }
        }
    }
}
