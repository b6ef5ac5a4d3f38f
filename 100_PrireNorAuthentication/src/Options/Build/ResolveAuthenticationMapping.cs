using Prirenor.Injection;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;
using static Prirenor.Injection.Factories.Bind;
using Prirenor.MD.Services.Forms;
using PrireNor.Defs.Authentication;
using System.Collections.Generic;

namespace PrireNor.Authentication.Options.Build
{
    /// <summary>
    /// Relationship between an authentication type and the class that creates the authentication method.
    /// </summary>
    /// <remarks>
    /// Factory to resolve instances is ready, only add new entries to Types dictionary to extend the factory.
    /// </remarks>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class ResolveAuthenticationMapping : FactoryBase<EAuthenticationType, IAuthenticationOptionsBuilder>, IAuthenticationOptionsBuilderFactory
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ResolveAuthenticationMapping" /> class, it uses the <see cref="IDependencyInjector"/> to find instances
        /// </summary>
        /// <remarks>
        /// You must register the dependency injection engine <see cref="DependencyInjectionEngine"/>, usually just call the <see cref="DependencyInjectionEngine.SetInstance(IDependencyInjector)"/> method.
        /// </remarks>
        /// <param name="injector">Dependency injection engine</param>
        public ResolveAuthenticationMapping(IDependencyInjector injector)
            : base(injector)
        {
        }

        /// <summary>
        /// Gets the specific type for each entry key, this is the dictionary that controls the relationship between an entry and the owner type.
        /// </summary>
        protected override Dictionary<EAuthenticationType, TypeBinding<IAuthenticationOptionsBuilder>> Types =>
            new Dictionary<EAuthenticationType, TypeBinding<IAuthenticationOptionsBuilder>>
        {
            // Add new entries on the dictionary and build your custom factory
            // The entry parameter can be any type
            // If the type that owns the entry parameter does not exists at compilation time, you could use: <see cref="To{T}" /> generic method or <see cref="ToService{T}" />]generic method 
            {EAuthenticationType.Windows, Bind.To<WindowsOptionsBuilder>()},
            {EAuthenticationType.PrireNor, Bind.To<PrirenorOptionsBuilder>()},
            {EAuthenticationType.Custom, Bind.To<CustomOptionsBuilder>()},
            {EAuthenticationType.LDAPAuthentication, Bind.To<LdapOptionsBuilder>()},
            {EAuthenticationType.Mixed, Bind.To<MixedOptionsBuilder>()},
            {EAuthenticationType.FederateAuthentication, Bind.To<FederateOptionsBuilder>()},
            {EAuthenticationType.OAuth2, Bind.To<OAuth2OptionsBuilder>()},
            {EAuthenticationType.Multiple, Bind.To<MultipleOptionsBuilder>()}
        };
    }
}
