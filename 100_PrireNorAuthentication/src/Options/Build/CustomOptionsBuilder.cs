/*
 * Builds custom-authentication options by reading named entries from the method's option
 * collection through IAuthenticationUtilities and filling a CustomOptions object whose type and
 * subtype are parsed from the method's own Type and Subtype values. BuildOptions stores its result
 * in a field that the Options property returns. Options therefore stays null until the first call
 * with an AuthenticationObjectMethod, and afterwards holds the most recent result.
 * BuildOAuth2Options never produces anything.
 */
using System;
using PrireNor.Authentication.Util;
using PrireNor.Defs.Authentication;
using Prirenor.MD.Services.Forms;
using Prirenor.Metadata.Authentication;
using Prirenor.Metadata.Security.Authentication;

namespace PrireNor.Authentication.Options.Build
{
	public class CustomOptionsBuilder : IAuthenticationOptionsBuilder
	{
		private IAuthenticationOptions _options;
		private const string Customauthenticationclass = "customAuthenticationClass";
		private const string Customauthenticationcomponent = "customAuthenticationComponent";
		private const string BuilderName = "custom";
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

		public CustomOptionsBuilder(IAuthenticationUtilities authenticationUtilities)
		{
			_authenticationUtilities = authenticationUtilities;
		}

		private readonly IAuthenticationUtilities _authenticationUtilities;

		public IAuthenticationOptions BuildOptions(IAuthenticationMethod method)
		{
			if (method != null && method is AuthenticationObjectMethod)
			{
				var methodObject = method as AuthenticationObjectMethod;
				// The component entry is read as a string first and then converted by
				// GetByteArray, so the options object holds bytes rather than the stored text.
				var component = _authenticationUtilities.GetOptionValue<string>(methodObject.Options, Customauthenticationcomponent);
				var type = EAuthenticationTypeParser.ToType(methodObject.Type);
				var subtype = EAuthenticationSubTypeParser.ToSubType(methodObject.Subtype);

				// Each matching call replaces any earlier object. Missing entries fall back to the
				// defaults given here: a 20-minute timeout, event logging on and detailed errors
				// off. Cookie type is read as an integer (1 when absent) and handed to ParseEnum
				// together with CookieType.Session. The forms entries pass no default, and the
				// redirect page goes through its own helper.
				_options = new CustomOptions(type, subtype)
				{
					Class = _authenticationUtilities.GetOptionValue<string>(methodObject.Options, Customauthenticationclass),
					Component = _authenticationUtilities.GetByteArray(component),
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

			// For a null method or any other method type nothing is rebuilt, and the previous
			// result, or null, comes back.
			return _options;
		}

		/// <summary>
		///   Self manage authentication not support oauth2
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
