using PrireNor.Authentication.Options;
using PrireNor.Cache;
using PrireNor.Defs.Authentication;

namespace PrireNor.Authentication.Authenticator
{
    /// <summary>
    /// Base Class for all Authenticators
    /// </summary>
    public abstract class BaseAuthenticator<TOptions> where TOptions : class, IAuthenticationOptions
    {
        /// <summary>
        /// The authentication options manager.
        /// </summary>
        protected IOptionsManager _optionsManager;

        /// <summary>
        /// Base Authenticator options that this authenticator will be associated with.
        /// </summary>
        protected readonly BaseAuthenticatorMetadata _baseAuthenticatorMetadata;

        /// <summary>
        /// Create a new Base authenticator with an options.
        /// </summary>
        /// <param name="optionsManager">The authentication options manager.</param>
        /// <param name="baseAuthenticatorMetadata">The <see cref="BaseAuthenticatorMetadata"/></param>
        internal BaseAuthenticator(IOptionsManager optionsManager, BaseAuthenticatorMetadata baseAuthenticatorMetadata)
        {
            // The options manager is kept only for the cache miss path of BaseSettings, where it
            // builds the options on first access.
            _optionsManager = optionsManager;
            // The metadata prefix is the key under which this authenticator's options sit in the
            // "AUTHOPT" cache region; two authenticators given the same prefix share one cached
            // options object.
            _baseAuthenticatorMetadata = baseAuthenticatorMetadata;
        }

        /// <summary>
        /// Gets the authentication options.
        /// </summary>
        /// <value>The authentication options.</value>
        internal TOptions BaseSettings
        {
            // The cached object is cast to TOptions, so a prefix already filled with another
            // options type makes this throw InvalidCastException. The factory runs only on a miss,
            // and the lock keeps concurrent first requests from loading twice.
            get { return (TOptions)CCacheManager.GlobalCache.GetOrCreateUsingLock("AUTHOPT", _baseAuthenticatorMetadata.OptionsCachePrefix, () => _optionsManager.GetOptions<TOptions>()); }
        }

        /// <summary>
        /// Gets the authentication options for multiple authentication.
        /// </summary>
        /// <value>The authentication options for multiple authentication.</value>
        internal TOptions BaseSettingsForMultiple { get; set; }
    }

    /// <summary>
    /// <see cref="BaseAuthenticator{TOptions}"/> metadata.
    /// </summary>
    public class BaseAuthenticatorMetadata
    {
        /// <summary>
        /// Options cache prefix.
        /// </summary>
        internal string OptionsCachePrefix;
    }
}
