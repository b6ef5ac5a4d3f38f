/*
 * Maps a mixed authentication method onto MixedOptions, which holds a domain, the name of a
 * secondary authentication type and the forms-authentication settings, each read by key from the
 * method's option collection. Unlike the other builders, it reads no session timeout, logging,
 * cookie type or error-detail entries. The class has no access modifier, so it is internal to its
 * assembly. Like the other builders, it caches the last built options for the Options property and
 * returns no OAuth2 options.
 */
using PrireNor.Authentication.Util;
using PrireNor.Defs.Authentication;
using Prirenor.MD.Services.Forms;
using Prirenor.Metadata.Authentication;
using Prirenor.Metadata.Security.Authentication;

namespace PrireNor.Authentication.Options.Build
{
	class MixedOptionsBuilder : IAuthenticationOptionsBuilder
	{
		private IAuthenticationOptions _options;
		private const string BuilderName = "mixed";
		/// <summary>
		/// The stored key is "prirenorDomain"; the constant's name differs from the key.
		/// </summary>
		private const string BiizagiDomain = "prirenorDomain";
		private const string SecondaryAuthenticationType = "otherAuthenticationType";
		private const string FormsAuthenticationEnabled = "formsAuthenticationEnabled";
		private const string FormsAuthenticationCookieName = "formsAuthenticationCookieName";
		private const string FormsAuthenticationCookieDomain = "formsAuthenticationCookieDomain";
		private const string FormsAuthenticationRedirectLoginPage = "formsAuthenticationRedirectLoginPage";
		private readonly IAuthenticationUtilities _authenticationUtilities;

		private IOAuth2Options _oauth2Options;

		public IAuthenticationOptions Options
		{
			get
			{
				return _options;
			}
		}

		public string MethodName
		{
			get { return BuilderName; }
		}

		public MixedOptionsBuilder(IAuthenticationUtilities authenticationUtilities)
		{
			_authenticationUtilities = authenticationUtilities;
		}

		public IAuthenticationOptions BuildOptions(IAuthenticationMethod method)
		{
			if (method != null && method is AuthenticationObjectMethod)
			{
				var methodObject = method as AuthenticationObjectMethod;
				var type = EAuthenticationTypeParser.ToType(methodObject.Type);
				var subtype = EAuthenticationSubTypeParser.ToSubType(methodObject.Subtype);
				// OtherAuthenticationType is kept as the raw string stored under
				// otherAuthenticationType and is not parsed here. The redirect login page goes
				// through a dedicated utility method rather than the generic lookup, and each
				// matching call replaces the previous object.
				_options = new MixedOptions(type, subtype)
				{
					Domain = _authenticationUtilities.GetOptionValue<string>(methodObject.Options, BiizagiDomain),
					OtherAuthenticationType = _authenticationUtilities.GetOptionValue<string>(methodObject.Options, SecondaryAuthenticationType),
					FormsAuthenticationEnabled = _authenticationUtilities.GetOptionValue<bool>(methodObject.Options, FormsAuthenticationEnabled),
					FormsAuthenticationCookieName = _authenticationUtilities.GetOptionValue<string>(methodObject.Options, FormsAuthenticationCookieName),
					FormsAuthenticationCookieDomain = _authenticationUtilities.GetOptionValue<string>(methodObject.Options, FormsAuthenticationCookieDomain),
					FormsAuthenticationRedirectLoginPage = _authenticationUtilities.GetFormsAuthenticationRedirectLoginPage(methodObject.Options, FormsAuthenticationRedirectLoginPage),
				};
			}

			// A null or non-object method returns the previous result, or null before any build.
			return _options;
		}

		public IOAuth2Options BuildOAuth2Options(IAuthenticationMethod method)
		{
			// Always null, whatever the input.
			return null;
		}
	}
}
