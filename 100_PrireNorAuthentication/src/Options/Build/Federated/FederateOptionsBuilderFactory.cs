/*
 * Chooses the options builder for a federated authentication subtype: the Types table binds
 * WSFederation to WSFederationOptionsBuilder and Saml2 to Saml2OptionsBuilder, and the injector
 * passed in goes to FactoryBase. The attribute registers it as the default implementation with a
 * transient lifetime.
 */
using System.Collections.Generic;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;
using static Prirenor.Injection.Factories.Bind;
using PrireNor.Defs.Authentication;

namespace PrireNor.Authentication.Options.Build.Federated
{
	[DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]

	public class FederateOptionsBuilderFactory: FactoryBase<Prirenor.MD.Services.Forms.EAuthenticationSubType, IAuthenticationOptionsBuilder>, IFederateOptionsBuilderFactory
	{
		public FederateOptionsBuilderFactory(Prirenor.Injection.IDependencyInjector injector) : base(injector)
		{
		}

		protected override Dictionary<Prirenor.MD.Services.Forms.EAuthenticationSubType, TypeBinding<IAuthenticationOptionsBuilder>> Types
		{
			get
			{
				// A new table is built on every read; any subtype not listed here has no entry.
				return new Dictionary
					<Prirenor.MD.Services.Forms.EAuthenticationSubType, TypeBinding<IAuthenticationOptionsBuilder>>
				{
					{Prirenor.MD.Services.Forms.EAuthenticationSubType.WSFederation, Bind.To<WSFederationOptionsBuilder>()},
					{Prirenor.MD.Services.Forms.EAuthenticationSubType.Saml2, Bind.To<Saml2OptionsBuilder>()}
				};

			}
		}
	}
}
