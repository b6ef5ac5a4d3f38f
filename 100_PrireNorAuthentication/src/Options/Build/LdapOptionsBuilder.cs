/*
 * Converts an LDAP authentication method description into LdapOptions by looking up named entries
 * in the method's option collection through IAuthenticationUtilities; type and subtype are parsed
 * from the method itself. The built object is kept in a field and exposed through Options. A later
 * call with a null or differently typed method therefore returns the last built options instead of
 * new ones. No OAuth2 options are produced.
 */
using System;
using PrireNor.Authentication.Util;
using PrireNor.Defs.Authentication;
using Prirenor.MD.Services.Forms;
using Prirenor.Metadata.Authentication;
using Prirenor.Metadata.Security.Authentication;

namespace PrireNor.Authentication.Options.Build
{
	public class LdapOptionsBuilder : IAuthenticationOptionsBuilder
	{
		private IAuthenticationOptions _options;
		private const string BuilderName = "ldap";
		private const string Path = "path";
		private const string Useintegrationoptions = "useIntegrationOptions";
		private const string SessionTimeoutInMinutes = "sessionTimeoutInMinutes";
		private const string LogAuthenticationEvents = "logAuthenticationEvents";
		private const string CookieTypeLiteral = "cookieType";
		private const string ShowDetailedAuthenticationErrorMessages = "showDetailedAuthenticationErrorMessages";
		private const string FormsAuthenticationEnabled = "formsAuthenticationEnabled";
		private const string FormsAuthenticationCookieName = "formsAuthenticationCookieName";
		private const string FormsAuthenticationCookieDomain = "formsAuthenticationCookieDomain";
		private const string FormsAuthenticationRedirectLoginPage = "formsAuthenticationRedirectLoginPage";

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

		public LdapOptionsBuilder(IAuthenticationUtilities authenticationUtilities)
		{
			_authenticationUtilities = authenticationUtilities;
		}

		private readonly IAuthenticationUtilities _authenticationUtilities;

		public IAuthenticationOptions BuildOptions(IAuthenticationMethod method)
		{
			if (method != null && method is AuthenticationObjectMethod)
			{
				var methodObject = method as AuthenticationObjectMethod;
				var type = EAuthenticationTypeParser.ToType(methodObject.Type);
				var subtype = EAuthenticationSubTypeParser.ToSubType(methodObject.Subtype);
				// Path and UseIntegrationOptions have no explicit default. The session entries use
				// a 20-minute timeout, logging on and detailed errors off, and cookie type comes
				// from an integer entry defaulting to 1 that is passed to ParseEnum with
				// CookieType.Session. The forms entries have no default, and the redirect page
				// uses a dedicated helper. Each matching call replaces the previous object.
				_options = new LdapOptions(type, subtype)
				{
					Path = _authenticationUtilities.GetOptionValue<string>(methodObject.Options, Path),
					UseIntegrationOptions = _authenticationUtilities.GetOptionValue<bool>(methodObject.Options, Useintegrationoptions),
					SessionTimeoutInMinutes = _authenticationUtilities.GetOptionValue<int>(methodObject.Options, SessionTimeoutInMinutes, 20),
					LogAuthenticationEvents = _authenticationUtilities.GetOptionValue<bool>(methodObject.Options, LogAuthenticationEvents, true),
					CookieType = AuthenticationTools.ParseEnum(_authenticationUtilities.GetOptionValue<int>(methodObject.Options, CookieTypeLiteral, 1), CookieType.Session),
					ShowDetailedAuthenticationErrorMessages = _authenticationUtilities.GetOptionValue<bool>(methodObject.Options, ShowDetailedAuthenticationErrorMessages, false),
					FormsAuthenticationEnabled = _authenticationUtilities.GetOptionValue<bool>(methodObject.Options, FormsAuthenticationEnabled),
					FormsAuthenticationCookieName = _authenticationUtilities.GetOptionValue<string>(methodObject.Options, FormsAuthenticationCookieName),
					FormsAuthenticationCookieDomain = _authenticationUtilities.GetOptionValue<string>(methodObject.Options, FormsAuthenticationCookieDomain),
					FormsAuthenticationRedirectLoginPage = _authenticationUtilities.GetFormsAuthenticationRedirectLoginPage(methodObject.Options, FormsAuthenticationRedirectLoginPage),
				};
			}

			// Returns null if no matching call has happened yet.
			return _options;
		}

		public IOAuth2Options BuildOAuth2Options(IAuthenticationMethod method)
		{
			// Always null; this builder yields no OAuth2 configuration.
			return null;
		}
	}
}
