/*
 * Produces WindowsOptions for a Windows authentication method, covering session timeout, event
 * logging, cookie type, error detail, multi-factor authentication and forms-authentication
 * settings. When the method carries an option collection, each value is looked up by key through
 * IAuthenticationUtilities. When it carries none, a fixed set of literal defaults is used instead.
 * The built object is cached for the Options property, and OAuth2 options are never produced.
 */
using System;
using PrireNor.Authentication.Util;
using PrireNor.Defs.Authentication;
using Prirenor.MD.Services.Forms;
using Prirenor.Metadata.Authentication;
using Prirenor.Metadata.Security.Authentication;

namespace PrireNor.Authentication.Options.Build
{
	public class WindowsOptionsBuilder : IAuthenticationOptionsBuilder
	{
		private IAuthenticationOptions _options;
		private const string BuilderName = "windows";
		private const string SessionTimeoutInMinutes = "sessionTimeoutInMinutes";
		private const string LogAuthenticationEvents = "logAuthenticationEvents";
		private const string CookieTypeLiteral = "cookieType";
		private const string ShowDetailedAuthenticationErrorMessages = "showDetailedAuthenticationErrorMessages";
		private const string EnableMultiFactorAuthentication = "enableMultiFactorAuthentication";
		private const string MultiFactorAuthenticationType = "multiFactorAuthenticationType";
		private const string FormsAuthenticationEnabled = "formsAuthenticationEnabled";
		private const string FormsAuthenticationCookieName = "formsAuthenticationCookieName";
		private const string FormsAuthenticationCookieDomain = "formsAuthenticationCookieDomain";
		private const string FormsAuthenticationRedirectLoginPage = "formsAuthenticationRedirectLoginPage";

		private IOAuth2Options _oauth2Options;
		private readonly IAuthenticationUtilities _authenticationUtilities;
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

		public WindowsOptionsBuilder(IAuthenticationUtilities authenticationUtilities)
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

				_options = new WindowsOptions(type, subtype);

				if (methodObject.Options != null) //Si viene sin options...
				{
					// The lookup defaults match the no-options branch for timeout (20), logging
					// (on), cookie type (integer 1, with CookieType.Session passed to ParseEnum)
					// and detailed errors (off). The multi-factor and forms entries have no
					// explicit default here, so their missing values depend on the utilities
					// rather than on the literals below.
					_options = new WindowsOptions(type, subtype)
					{
						SessionTimeoutInMinutes = _authenticationUtilities.GetOptionValue<int>(methodObject.Options, SessionTimeoutInMinutes, 20),
						LogAuthenticationEvents = _authenticationUtilities.GetOptionValue<bool>(methodObject.Options, LogAuthenticationEvents, true),
						CookieType = AuthenticationTools.ParseEnum(_authenticationUtilities.GetOptionValue<int>(methodObject.Options, CookieTypeLiteral, 1), CookieType.Session),
						ShowDetailedAuthenticationErrorMessages = _authenticationUtilities.GetOptionValue<bool>(methodObject.Options, ShowDetailedAuthenticationErrorMessages, false),
						EnableMultiFactorAuthentication = _authenticationUtilities.GetOptionValue<bool>(methodObject.Options, EnableMultiFactorAuthentication),
						MultiFactorAuthenticationType = _authenticationUtilities.GetOptionValue<string>(methodObject.Options, MultiFactorAuthenticationType),
						FormsAuthenticationEnabled = _authenticationUtilities.GetOptionValue<bool>(methodObject.Options, FormsAuthenticationEnabled),
						FormsAuthenticationCookieName = _authenticationUtilities.GetOptionValue<string>(methodObject.Options, FormsAuthenticationCookieName),
						FormsAuthenticationCookieDomain = _authenticationUtilities.GetOptionValue<string>(methodObject.Options, FormsAuthenticationCookieDomain),
						FormsAuthenticationRedirectLoginPage = _authenticationUtilities.GetFormsAuthenticationRedirectLoginPage(methodObject.Options, FormsAuthenticationRedirectLoginPage),
					};
				}
				else
				{
					// Used when the method has no option collection at all. Multi-factor and forms
					// authentication are off, the forms cookie is named .ASPXFORMSAUTH with an
					// empty domain, and the login redirect is index.html.
					_options = new WindowsOptions(type, subtype)
					{
						SessionTimeoutInMinutes = 20,
						LogAuthenticationEvents = true,
						CookieType = CookieType.Session,
						ShowDetailedAuthenticationErrorMessages = false,
						EnableMultiFactorAuthentication = false,
						MultiFactorAuthenticationType = "",
						FormsAuthenticationEnabled = false,
						FormsAuthenticationCookieName = ".ASPXFORMSAUTH",
						FormsAuthenticationCookieDomain = "",
						FormsAuthenticationRedirectLoginPage = "index.html"
					};
				}
			}

			// A null or non-object method returns the last built options, or null if none were
			// built.
			return _options;
		}

		/// <summary>
		///   Windows authentication not support oauth2
		/// </summary>
		/// <param name="method"></param>
		/// <returns></returns>
		public IOAuth2Options BuildOAuth2Options(IAuthenticationMethod method)
		{
			// Always null, whatever the input.
			return null;
		}
	}
}
