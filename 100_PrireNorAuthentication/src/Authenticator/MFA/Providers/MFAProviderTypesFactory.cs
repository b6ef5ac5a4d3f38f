/*
 * Registers the MFA delivery providers with the injection FactoryBase by mapping MFATypes.EMAIL to
 * EmailProvider and MFATypes.SMS to SMSProvider. MFAService parses the caller's provider name into
 * an MFATypes value and passes it to GetInstance, which relies on this table.
 */
using PrireNor.Authentication.Authenticator.MFA.Model;
using PrireNor.Authentication.Authenticator.MFA.Providers.Email;
using PrireNor.Authentication.Authenticator.MFA.Providers.SMS;
using Prirenor.Injection;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;
using static Prirenor.Injection.Factories.Bind;
using System.Collections.Generic;

namespace PrireNor.Authentication.Authenticator.MFA.Providers
{
    /// <summary>
    /// Factory to MFAProvider types
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
    public class MFAProviderTypesFactory : FactoryBase<MFATypes, IMFAProviderTypes>, IMFAProviderTypesFactory
    {
        /// <summary>
        /// IMFAProviderTypesFactory constructor
        /// </summary>
        /// <param name="injector">IDependencyInjector</param>
        public MFAProviderTypesFactory(IDependencyInjector injector) : base(injector)
        {
        }
        /// <summary>
        /// List of values that are going to be provided
        /// </summary>
        protected override Dictionary<MFATypes, TypeBinding<IMFAProviderTypes>> Types
        {
            // Builds a new dictionary on each read, so every lookup sees the same two bindings.
            get
            {
                return new Dictionary<MFATypes, TypeBinding<IMFAProviderTypes>>()
                {
                    {MFATypes.EMAIL,Bind.To<EmailProvider>()},
                    {MFATypes.SMS,Bind.To<SMSProvider>()},
                };
            }
        }
    }
}
