using PrireNor.Defs.Authentication;
using Prirenor.Metadata.Security.Authentication;
using Prirenor.Metadata.Authentication;
using PrireNor.Authentication.Options.Build.OAuth2;

namespace PrireNor.Authentication.Options.Build
{
    /// <summary>
    /// Generic OAuth2 entry point. It reads the method subtype and hands the build to the
    /// subtype-specific builder from the factory. It builds no shared options of its own.
    /// </summary>
    internal class OAuth2OptionsBuilder : IAuthenticationOptionsBuilder
    {
        /// <summary>
        /// The authentication options name
        /// </summary>
        private const string BuilderName = "OAuth2";

        /// <summary>
        /// The authentication options instance
        /// </summary>
        private IAuthenticationOptions _options;

        /// <summary>
        /// The oauth2 authentication options instance
        /// </summary>
        private IOAuth2Options _oauth2Options;

        /// <summary>
        /// Class that resolves any OAuth2 method build instance
        /// </summary>
        private readonly IOAuth2AuthenticationOptionsFactory _oauth2AuthenticationOptionsFactory;

        /// <summary>
        /// Initializes a new instance of the <see cref="OAuth2OptionsBuilder" /> class.
        /// </summary>
        /// <param name="oauth2AuthenticationOptionsFactory">OAuth resolver instance</param>
        public OAuth2OptionsBuilder(IOAuth2AuthenticationOptionsFactory oauth2AuthenticationOptionsFactory)
        {
            _oauth2AuthenticationOptionsFactory = oauth2AuthenticationOptionsFactory;
        }

        /// <summary>
        /// Method Name associated to the OAuth2OptionsBuilder
        /// </summary>
        public string MethodName => BuilderName;

        /// <summary>
        /// On oauth2 requests the shared options does not apply
        /// </summary>
        public IAuthenticationOptions Options => _options;

        /// <summary>
        /// On oauth2 requests the shared options does not apply
        /// </summary>
        /// <param name="method">Authentication method reference</param>
        /// <returns>The parsed authentication options</returns>
        public IAuthenticationOptions BuildOptions(IAuthenticationMethod method)
        {
            // OAuth2 methods carry no shared options, so callers get null here.
            return null;
        }

        /// <summary>
        /// Build OAuth2 specific authentication options from metadata
        /// </summary>
        /// <param name="method">Authentication method reference</param>
        /// <returns>The parsed oauth2 authentication options</returns>
        public IOAuth2Options BuildOAuth2Options(IAuthenticationMethod method)
        {
            // For any other method type the previous result, or null, is returned unchanged.
            if ((method != null) && (method is AuthenticationObjectMethod))
            {
                AuthenticationObjectMethod oauth2AuthenticationMethod = method as AuthenticationObjectMethod;

                // The subtype string chooses the concrete builder, for example the Prirenor
                // subtype for the platform's own identity server.
                Prirenor.MD.Services.Forms.EAuthenticationSubType methodType =
                    Prirenor.MD.Services.Forms.EAuthenticationSubTypeParser.ToSubType(oauth2AuthenticationMethod.Subtype);

                IAuthenticationOptionsBuilder builder =
                    _oauth2AuthenticationOptionsFactory.GetInstance(methodType);

                // The result is whatever the chosen builder returns, including null if that
                // builder builds no OAuth2 options.
                _oauth2Options = builder.BuildOAuth2Options(oauth2AuthenticationMethod);
            }

            return _oauth2Options;
        }
    }
}
