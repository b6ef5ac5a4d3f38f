/*
 * Turns a catalog-stored WS-Federation authentication method into WSFederateOptions. BuildOptions
 * accepts only an AuthenticationObjectMethod and reads each setting from its Options through
 * IAuthenticationUtilities, using the key constants. The single certificateValidationMode string
 * is turned into both an X509CertificateValidationMode and an X509CertificateValidator by two
 * separate helpers. The result is cached in _options and shown by the Options property, while
 * BuildOAuth2Options always returns null.
 */
using System.ServiceModel.Security;
using Prirenor.Metadata.Security.Authentication;
using PrireNor.Defs.Authentication;
using PrireNor.Authentication.Util;
using Prirenor.MD.Services.Forms;
using Prirenor.Metadata.Authentication;
using System.IdentityModel.Selectors;
using System;

namespace PrireNor.Authentication.Options.Build.Federated
{
	public class WSFederationOptionsBuilder : IAuthenticationOptionsBuilder
	{
		private const string BuilderName = "wsfederated";

		#region Fields

		private readonly IAuthenticationUtilities _authenticationUtilities;

		/// <summary>
		/// Last result of BuildOptions, null until a build happens; a call with a null method or a
		/// different method type leaves it as it was.
		/// </summary>
		private IAuthenticationOptions _options;

		#endregion

		#region Properties

		public IAuthenticationOptions Options
		{
			get { return _options; }
		}

		public string MethodName
		{
			get { return BuilderName; }
		}

		#endregion

		#region Consts

		/// <summary>
		/// Keys under which each setting is looked up in the method's option list.
		/// </summary>
		private const string Certificatevalidationmode = "certificateValidationMode";
		private const string Cookiehandlerrequiressl = "cookieHandlerRequireSsl";
		private const string Federationmetadatalocation = "federationMetadataLocation";
		private const string Issuer = "issuer";
		private const string Realm = "realm";
		private const string Trustedissuersname = "trustedIssuersName";
		private const string Trustedissuersthumbprint = "trustedIssuersThumbprint";
		private const string Wsfederationrequirehttps = "wSFederationRequireHttps";
		private const string Lorberiaappurl = "lorbeRiaAppURL";
		private const string SessionTimeoutInMinutes = "sessionTimeoutInMinutes";
		private const string LogAuthenticationEvents = "logAuthenticationEvents";
		private const string CookieTypeLiteral = "cookieType";
		private const string ShowDetailedAuthenticationErrorMessages = "showDetailedAuthenticationErrorMessages";
		private const string RedirectToLogoffPageAfterLogoffProcess = "redirectToLogoffPageAfterLogoffProcess";
		/// <summary>
		/// Lowercase names that GetCertificateValidator compares against the lowercased mode
		/// string.
		/// </summary>
		private const string CERTIFICATE_VALIDATOR_NONE = "none";
		private const string CERTIFICATE_VALIDATOR_PEERTRUST = "peertrust";
		private const string CERTIFICATE_VALIDATOR_CHAINTRUST = "chaintrust";
		private const string CERTIFICATE_VALIDATOR_PEERORCHAINTRUST = "peerorchaintrust";

		#endregion

		#region Functions

		public WSFederationOptionsBuilder(IAuthenticationUtilities authenticationUtilities)
		{
			_authenticationUtilities = authenticationUtilities;
		}

		/// <summary>
		/// Retrieves the options for a WSFederate method.
		/// </summary>
		public IAuthenticationOptions BuildOptions(IAuthenticationMethod method)
		{
			if (method != null)
			{
				if (method is AuthenticationObjectMethod)
				{
					var catalogMethod = method as AuthenticationObjectMethod;

					_options = BuildFederateWsOptionsOptions(catalogMethod);
				}
			}

			return _options;
		}

		/// <summary>
		/// OAuth2 options do not apply to a WSFederate method; always returns null.
		/// </summary>
		public IOAuth2Options BuildOAuth2Options(IAuthenticationMethod method)
		{
			return null;
		}

		/// <summary>
		/// Retrieves WSFederate options 
		/// </summary>
		private WSFederateOptions BuildFederateWsOptionsOptions(AuthenticationObjectMethod catalogMethod)
		{
			// One stored string drives both the validation mode and the validator, but the two
			// helpers parse it differently.
			var certificateValidationModeString = _authenticationUtilities.GetOptionValue<string>(catalogMethod.Options, Certificatevalidationmode);
			X509CertificateValidationMode certificateValidationMode = GetCertificateValidationMode(certificateValidationModeString);

			X509CertificateValidator CertificateValidator = GetCertificateValidator(certificateValidationModeString);

			var type = EAuthenticationTypeParser.ToType(catalogMethod.Type);
			var subtype = EAuthenticationSubTypeParser.ToSubType(catalogMethod.Subtype);

			// PassiveRedirectEnabled is fixed to true rather than read from the catalog.
			// SessionTimeoutInMinutes falls back to 20 and LogAuthenticationEvents to true.
			// CookieType is read as an int defaulting to Session's value, and ParseEnum also falls
			// back to Session.
			return new WSFederateOptions(type, subtype)
			{
				CertificateValidator = CertificateValidator,
				CertificateValidationMode = certificateValidationMode,
				CookieHandlerrequireSsl = _authenticationUtilities.GetOptionValue<bool>(catalogMethod.Options, Cookiehandlerrequiressl),
				FederationMetadataLocation = _authenticationUtilities.GetOptionValue<string>(catalogMethod.Options, Federationmetadatalocation),
				Issuer = _authenticationUtilities.GetOptionValue<string>(catalogMethod.Options, Issuer),
				PassiveRedirectEnabled = true,
				Realm = _authenticationUtilities.GetOptionValue<string>(catalogMethod.Options, Realm),
				TrustedIssuersName = _authenticationUtilities.GetOptionValue<string>(catalogMethod.Options, Trustedissuersname),
				TrustedIssuersThumbprint = _authenticationUtilities.GetOptionValue<string>(catalogMethod.Options, Trustedissuersthumbprint),
				WSFederationrequireHttps = _authenticationUtilities.GetOptionValue<bool>(catalogMethod.Options, Wsfederationrequirehttps),
				LorbeRiaAppURL = _authenticationUtilities.GetOptionValue<string>(catalogMethod.Options, Lorberiaappurl),
				SessionTimeoutInMinutes = _authenticationUtilities.GetOptionValue<int>(catalogMethod.Options, SessionTimeoutInMinutes, 20),
				LogAuthenticationEvents = _authenticationUtilities.GetOptionValue<bool>(catalogMethod.Options, LogAuthenticationEvents, true),
				CookieType = AuthenticationTools.ParseEnum<CookieType>(_authenticationUtilities.GetOptionValue<int>(catalogMethod.Options, CookieTypeLiteral, (int)CookieType.Session), CookieType.Session),
				ShowDetailedAuthenticationErrorMessages = _authenticationUtilities.GetOptionValue<bool>(catalogMethod.Options, ShowDetailedAuthenticationErrorMessages, false),
				RedirectToLogoffPageAfterLogoffProcess = _authenticationUtilities.GetOptionValue<bool>(catalogMethod.Options, RedirectToLogoffPageAfterLogoffProcess, false)
			};
		}

		/// <summary>
		/// Enum.Parse matches a member name case-sensitively or accepts a numeric string, and
		/// throws on null, empty or unmatched input; the catch turns that into None. So "PeerTrust"
		/// gives PeerTrust, but "peertrust" and a missing option give None.
		/// </summary>
		private X509CertificateValidationMode GetCertificateValidationMode(string certificateValidationModeString)
		{
			try
			{
				return (X509CertificateValidationMode)Enum.Parse(typeof(X509CertificateValidationMode), certificateValidationModeString);
			}
			catch
			{                
				return X509CertificateValidationMode.None;
			}
		}


		private X509CertificateValidator GetCertificateValidator(string certificateValidationModeString)
		{
			// Null or empty becomes "none", and any other value is lowercased before matching, so
			// "PeerOrChainTrust" and "peerorchaintrust" both select PeerOrChainTrust.
			string certValidatorKey = string.IsNullOrEmpty(certificateValidationModeString) ? CERTIFICATE_VALIDATOR_NONE : certificateValidationModeString.ToLower();

			switch (certValidatorKey)
			{
				case CERTIFICATE_VALIDATOR_NONE:
					return X509CertificateValidator.None;
				case CERTIFICATE_VALIDATOR_PEERTRUST:
					return X509CertificateValidator.PeerTrust;
				case CERTIFICATE_VALIDATOR_CHAINTRUST:
					return X509CertificateValidator.ChainTrust;
				case CERTIFICATE_VALIDATOR_PEERORCHAINTRUST:
					return X509CertificateValidator.PeerOrChainTrust;				
			}

			// Any string that matches none of the four keys, such as "custom", also gives the None
			// validator.
			return X509CertificateValidator.None;
		}
		#endregion
	}
}
