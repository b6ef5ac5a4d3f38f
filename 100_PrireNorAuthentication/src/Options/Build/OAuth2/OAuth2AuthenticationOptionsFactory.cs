/*
 * Chooses the options builder for an OAuth2 authentication subtype: the Types table binds
 * PrirenorOAuth2 to PrirenorOAuth2OptionsBuilder, ADAzureOAuth2 to AzureADOAuth2OptionsBuilder and
 * ADFS4 to ADFS4OAuth2OptionsBuilder, and the injector goes to FactoryBase. The attribute
 * registers it as the default implementation with a transient lifetime.
 */
using System.Collections.Generic;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;
using static Prirenor.Injection.Factories.Bind;
using PrireNor.Defs.Authentication;

namespace PrireNor.Authentication.Options.Build.OAuth2
{
	[DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
	public class OAuth2AuthenticationOptionsFactory : FactoryBase<Prirenor.MD.Services.Forms.EAuthenticationSubType, IAuthenticationOptionsBuilder>, IOAuth2AuthenticationOptionsFactory
	{
		public OAuth2AuthenticationOptionsFactory(Prirenor.Injection.IDependencyInjector injector) : base(injector)
		{
		}

		protected override Dictionary<Prirenor.MD.Services.Forms.EAuthenticationSubType, TypeBinding<IAuthenticationOptionsBuilder>> Types
		{
			get
			{
				// A new table is built on each read; a subtype missing from it has no builder
				// here.
				return new Dictionary
					<Prirenor.MD.Services.Forms.EAuthenticationSubType, TypeBinding<IAuthenticationOptionsBuilder>>
				{
					{Prirenor.MD.Services.Forms.EAuthenticationSubType.PrirenorOAuth2, Bind.To<PrirenorOAuth2OptionsBuilder>()},
					{Prirenor.MD.Services.Forms.EAuthenticationSubType.ADAzureOAuth2, Bind.To<AzureADOAuth2OptionsBuilder>()},
					{Prirenor.MD.Services.Forms.EAuthenticationSubType.ADFS4, Bind.To<ADFS4OAuth2OptionsBuilder>()}
				};
			}
		}
	}
}
