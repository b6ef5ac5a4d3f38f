/*
 * Returns the options for the active federation subtype from the options manager. That is
 * WS-Federation options with a fixed claim list attached, SAML2 options as stored, or null for any
 * other subtype. It also reports whether federated authentication is the active type.
 */
using System.Collections.Generic;
using Prirenor.Injection.Attributes;
using PrireNor.Authentication.Authenticator.Federate.Model;
using Prirenor.MD.Services.Forms;
using PrireNor.Authentication.Options;
using PrireNor.Defs.Authentication;
using ClaimModel = PrireNor.Defs.Authentication.ClaimModel;

namespace PrireNor.Authentication.Authenticator.Federate.Service
{
	[DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
	internal class FederationMetadataService : IFederationMetadataService
	{
		private readonly IOptionsManager _optionsManager;

		public FederationMetadataService(IOptionsManager optionsManager)
		{
			_optionsManager = optionsManager;
		}

		public IAuthenticationOptions LoadMetadata()
		{
			IAuthenticationOptions result = null;
			if (_optionsManager.GetActiveSubType() == EAuthenticationSubType.WSFederation)
			{
				WSFederateOptions options = _optionsManager.GetOptions<WSFederateOptions>();
				if (options != null)
				{
					// Any stored claim list is overwritten on each load with the two optional
					// claims from GetClaimsList. A null options object is returned as null.
					options.ClaimsList = GetClaimsList();
				}
				result = options;
			}
			else if (_optionsManager.GetActiveSubType() == EAuthenticationSubType.Saml2)
			{
				result = _optionsManager.GetOptions<SamlFederateOptions>();
			}
			return result;
		}

		public bool IsPrirenorFederationAutenticationEnabled()
		{
			return _optionsManager.Options.Active == EAuthenticationType.FederateAuthentication;
		}

		private List<ClaimModel> GetClaimsList()
		{
			return new List<ClaimModel>
			{
				new ClaimModel
				{
					ClaimType = "http://schemas.xmlsoap.org/ws/2005/05/identity/claims/name",
					IsOptional = true
				},
				new ClaimModel
				{
					ClaimType = "http://schemas.xmlsoap.org/ws/2005/05/identity/claims/role",
					IsOptional = true
				}
			};
		}
	}
}
