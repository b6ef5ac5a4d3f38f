/*
 * Turns a catalog-stored SAML2 authentication method into SamlFederateOptions. BuildOptions
 * accepts only an AuthenticationObjectMethod and reads each setting from its Options through
 * IAuthenticationUtilities, using the key constants below. Binding and signing-algorithm strings
 * are converted with fallbacks, and certificate passwords are read through
 * GetPasswordTypeOptionValue instead. The result is kept in _options and also exposed through the
 * Options property, while BuildOAuth2Options always returns null.
 */
using Prirenor.Metadata.Authentication;
using Prirenor.Metadata.Security.Authentication;
using PrireNor.Defs.Authentication;
using PrireNor.Authentication.Util;
using Prirenor.MD.Services.Forms;
using Prirenor.UtilCommon.FileUtil;

namespace PrireNor.Authentication.Options.Build.Federated
{
	public class Saml2OptionsBuilder : IAuthenticationOptionsBuilder
	{
		private const string BuilderName = "saml";

		private readonly IAuthenticationUtilities _authenticationUtilities;
		/// <summary>
		/// Holds the last result of BuildOptions; it stays null until a build happens, and a later
		/// call that builds nothing does not clear it.
		/// </summary>
		private IAuthenticationOptions _options;
		private readonly Prirenor.Interfaces.Util.IFileUtil _fileUtil;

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

		/// <summary>
		/// Keys under which each setting is looked up in the method's option list.
		/// </summary>
		private const string TechnicalEmailContactAddress = "technicalEmailContactAddress";
		private const string SelectedSigningAlgorithm = "selectedSigningAlgorithm";
		private const string OrganizationUrl = "organizationURL";
		private const string OrganizationName = "organizationName";
		private const string IdentityProviderMetadataFilePath = "identityProviderMetadataFilePath";
		private const string ForceAuthn = "forceAuthn";
		private const string signatureCertificate = "signatureCertificate";
		private const string signatureCertificateName = "signatureCertificateName";
		private const string signatureCertificatePassword = "signatureCertificatePassword";
		private const string encryptionCertificate = "encryptionCertificate";
		private const string encryptionCertificateName = "encryptionCertificateName";
		private const string encryptionCertificatePassword = "encryptionCertificatePassword";
		private const string serviceProviderURL = "serviceProviderURL";
		private const string BindingSSO = "bindingSSO";
		private const string BindingSLO = "bindingSLO";
		private const string EncryptMessages = "encryptMessages";
		private const string SessionTimeoutInMinutes = "sessionTimeoutInMinutes";
		private const string LogAuthenticationEvents = "logAuthenticationEvents";
		private const string CookieTypeLiteral = "cookieType";
		private const string ShowDetailedAuthenticationErrorMessages = "showDetailedAuthenticationErrorMessages";
		private const string RedirectToLogoffPageAfterLogoffProcess = "redirectToLogoffPageAfterLogoffProcess";

		#region Functions

		public Saml2OptionsBuilder(IAuthenticationUtilities authenticationUtilities, Prirenor.Interfaces.Util.IFileUtil fileUtil)
		{
			_authenticationUtilities = authenticationUtilities;
			_fileUtil = fileUtil;
		}

		/// <summary>
		/// Retrieves the options for a Saml2 method.
		/// </summary>
		public IAuthenticationOptions BuildOptions(IAuthenticationMethod method)
		{
			// A null method, or one of another type, skips the build, so the previous _options (or
			// null) is returned.
			if (method != null)
			{
				if (method is AuthenticationObjectMethod)
				{
					var catalogMethod = method as AuthenticationObjectMethod;

					_options = BuildFederateSamlOptionsOptions(catalogMethod);
				}
			}

			return _options;
		}

		/// <summary>
		/// OAuth2 options do not apply to a Saml2 method; always returns null.
		/// </summary>
		public IOAuth2Options BuildOAuth2Options(IAuthenticationMethod method)
		{
			return null;
		}

		/// <summary>
		/// Retrieves Federate Saml2 options 
		/// </summary>
		private SamlFederateOptions BuildFederateSamlOptionsOptions(AuthenticationObjectMethod catalogMethod)
		{
			// Type and subtype are parsed from the method's catalog strings and passed to the
			// options constructor along with the file utility.
			var type = EAuthenticationTypeParser.ToType(catalogMethod.Type);
			var subtype = EAuthenticationSubTypeParser.ToSubType(catalogMethod.Subtype);

			// Settings read without an explicit fallback take whatever GetOptionValue returns for
			// a missing key. LogAuthenticationEvents falls back to true, and the error-message and
			// logoff flags fall back to false. CookieType is read as an int defaulting to
			// Session's value, then passed to ParseEnum with Session as its fallback.
			return new SamlFederateOptions(type, subtype, _fileUtil)
			{
				ForceAuthn = _authenticationUtilities.GetOptionValue<bool>(catalogMethod.Options, ForceAuthn),
				IdentityProviderMetadataFilePath = _authenticationUtilities.GetOptionValue<string>(catalogMethod.Options, IdentityProviderMetadataFilePath),
				OrganizationName = _authenticationUtilities.GetOptionValue<string>(catalogMethod.Options, OrganizationName),
				OrganizationUrl = _authenticationUtilities.GetOptionValue<string>(catalogMethod.Options, OrganizationUrl),
				SelectedSigningAlgorithm = GetFederateSignaturegAlgorithm(_authenticationUtilities.GetOptionValue<string>(catalogMethod.Options, SelectedSigningAlgorithm)),
				TechnicalEmailContactAddress = _authenticationUtilities.GetOptionValue<string>(catalogMethod.Options, TechnicalEmailContactAddress),
				SignatureCertificateInBase64 = _authenticationUtilities.GetOptionValue<string>(catalogMethod.Options, signatureCertificate),
				SignatureCertificateName = _authenticationUtilities.GetOptionValue<string>(catalogMethod.Options, signatureCertificateName),
				EncryptionCertificateInBase64 = _authenticationUtilities.GetOptionValue<string>(catalogMethod.Options, encryptionCertificate),
				EncryptionCertificateName = _authenticationUtilities.GetOptionValue<string>(catalogMethod.Options, encryptionCertificateName),
				ServiceProviderURL = _authenticationUtilities.GetOptionValue<string>(catalogMethod.Options, serviceProviderURL),
				SignatureCertificatePassword = _authenticationUtilities.GetPasswordTypeOptionValue(catalogMethod.Options, signatureCertificatePassword),
				EncryptionCertificatePassword = _authenticationUtilities.GetPasswordTypeOptionValue(catalogMethod.Options, encryptionCertificatePassword),
				BindingSSO = GetBindingType(_authenticationUtilities.GetOptionValue<string>(catalogMethod.Options, BindingSSO)),
				BindingSLO = GetBindingType(_authenticationUtilities.GetOptionValue<string>(catalogMethod.Options, BindingSLO)),
				EncryptMessages = _authenticationUtilities.GetOptionValue<bool>(catalogMethod.Options, EncryptMessages),
				SessionTimeoutInMinutes = _authenticationUtilities.GetOptionValue<int>(catalogMethod.Options, SessionTimeoutInMinutes),
				LogAuthenticationEvents = _authenticationUtilities.GetOptionValue<bool>(catalogMethod.Options, LogAuthenticationEvents, true),
				CookieType = AuthenticationTools.ParseEnum<CookieType>(_authenticationUtilities.GetOptionValue<int>(catalogMethod.Options, CookieTypeLiteral, (int)CookieType.Session), CookieType.Session),
				ShowDetailedAuthenticationErrorMessages = _authenticationUtilities.GetOptionValue<bool>(catalogMethod.Options, ShowDetailedAuthenticationErrorMessages, false),
				RedirectToLogoffPageAfterLogoffProcess = _authenticationUtilities.GetOptionValue<bool>(catalogMethod.Options, RedirectToLogoffPageAfterLogoffProcess, false)
			};
		}

		/// <summary>
		/// Reads a binding choice as an integer with 1 as the fallback: "2" gives 2, while null,
		/// empty or "abc" give 1. Any integer that parses is returned unchanged, so "5" gives 5.
		/// </summary>
		private int GetBindingType(string value)
		{
			int index = 1;

			// int.TryParse sets index to 0 when it fails, so the 1 must be assigned again here.
			if (!int.TryParse(value, out index))
				index = 1;

			return index;
		}

		/// <summary>
		/// Converts the stored algorithm string with Enum.TryParse, which matches a member name
		/// case-sensitively or accepts a numeric string; null, empty or unmatched input gives NONE.
		/// </summary>
		private FederateSignaturegAlgorithm GetFederateSignaturegAlgorithm(string index)
		{
			FederateSignaturegAlgorithm selectedAlgorithm;
			if (!System.Enum.TryParse(index, out selectedAlgorithm))
				selectedAlgorithm = FederateSignaturegAlgorithm.NONE;

			return selectedAlgorithm;
		}

		#endregion
	}
}
