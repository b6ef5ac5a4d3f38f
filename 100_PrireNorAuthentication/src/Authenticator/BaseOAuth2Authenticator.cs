using PrireNor.Authentication.Options;
using PrireNor.Cache;
using PrireNor.Defs.Authentication.OAuth2;

namespace PrireNor.Authentication.Authenticator
{
    /// <summary>
    /// Base Class for Oauth2 Authenticators
    /// </summary>
    public abstract class BaseOAuth2Authenticator : BaseAuthenticator<OAuth2GrantOptions>
    {
        /// <summary>
        /// Authenticator OAuth2 grant settings.
        /// </summary>
        public virtual OAuth2GrantOptions OAuth2GrantSettings { get { return BaseSettingsOAuth2; } }

        /// <summary>
        /// Create a new Base OAuth2 authenticator with options.
        /// </summary>
        /// <param name="optionsManager">The authentication options manager.</param>
        internal BaseOAuth2Authenticator(IOptionsManager optionsManager) :
            base(optionsManager, new BaseAuthenticatorMetadata { OptionsCachePrefix = "OAUTHOPT" })
        {

        }

        /// <summary>
        /// Gets the authentication options.
        /// </summary>
        /// <value>The oauth2 authentication options.</value>
        internal OAuth2GrantOptions BaseSettingsOAuth2
        {
            // Cached in the global "AUTHOPT" cache under the "OAUTHOPT" prefix, so the options
            // manager is asked only on a miss; changed OAuth2 options are not seen until that
            // entry is gone. Shares the region with BaseSettings, which uses the same prefix for
            // this class.
            get { return (OAuth2GrantOptions)CCacheManager.GlobalCache.GetOrCreateUsingLock("AUTHOPT", _baseAuthenticatorMetadata.OptionsCachePrefix, () => _optionsManager.GetOAuth2Options<OAuth2GrantOptions>()); }
        }
    }
}
