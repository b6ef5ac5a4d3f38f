/*
 * Single entry point for federation checks that forwards each call to one of two injected
 * services. Account parsing and the request's authentication type go to the identity model
 * service, while option loading and the federation-active check go to the metadata service. The
 * registration attribute marks it Transient, and it keeps no state beyond the two service
 * references.
 */
using Prirenor.Injection.Attributes;
using PrireNor.Defs.Authentication;

namespace PrireNor.Authentication.Authenticator.Federate.Service
{
	[DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
	internal class FederationAuthenticationFacade : IFederationAuthenticationFacade
	{
		private readonly IFederationIdentityModelService _identityModelService;
		private readonly IFederationMetadataService _metadataService;

		public FederationAuthenticationFacade(IFederationIdentityModelService identityModelService, IFederationMetadataService metadataService)
		{
			_identityModelService = identityModelService;
			_metadataService = metadataService;
		}

		public bool InitFederationAuthentication()
		{
			return false;
		}

		public IAuthenticationOptions GetFederationAuthenticationConfiguration()
		{
			return _metadataService.LoadMetadata();
		}

		public string GetDomainName(string account)
		{
			return _identityModelService.GetDomainName(account);
		}

		public string GetUserName(string account)
		{
			return _identityModelService.GetUserName(account);
		}

		public bool IsWebFederationAutenticationEnabled()
		{
			return _identityModelService.IsWebFederationAutenticationEnabled();
		}

		public bool IsPrirenorFederationAutenticationEnabled()
		{
			return _metadataService.IsPrirenorFederationAutenticationEnabled();
		}

		public bool RemoveSettingsWebConfig()
		{
			return false;
		}

		public bool DisableFederationAutoModify()
		{
			bool result = false;
			// The setting is read twice. A missing key gives false, and text that bool.Parse
			// rejects, such as "yes", throws FormatException.
			if (Prirenor.Settings.CSettingsFactory.Settings["DisableFederationAutoModify"] != null)
			{
				result = bool.Parse(Prirenor.Settings.CSettingsFactory.Settings["DisableFederationAutoModify"]);
			}
			return result;
		}
	}
}
