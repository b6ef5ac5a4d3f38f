/*
 * Binds SMSTypes values to SMS gateway implementations for the injection FactoryBase.
 * SMSTypes.Twilio maps to TwilioProvider. SMSProvider calls GetInstance with the type parsed from
 * the SmsPrincipalProvider setting.
 */
using Prirenor.Injection;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;
using static Prirenor.Injection.Factories.Bind;
using PrireNor.Authentication.Authenticator.MFA.Model;
using PrireNor.Authentication.Authenticator.MFA.Providers.SMS.SubTypes;
using System.Collections.Generic;

namespace PrireNor.Authentication.Authenticator.MFA.Providers.SMS
{
    /// <summary>
    /// Factory to SMSSubTypes
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
    internal class SMSSubTypesFactory : FactoryBase<SMSTypes, IMFASMSVerify>, ISMSSubTypesFactory
    {
        /// <summary>
        /// ISMSSubTypesFactory constructor
        /// </summary>
        /// <param name="injector">IDependencyInjector</param>
        public SMSSubTypesFactory(IDependencyInjector injector) : base(injector)
        { }
        /// <summary>
        /// List of values that are going to be provided
        /// </summary>
        protected override Dictionary<SMSTypes, TypeBinding<IMFASMSVerify>> Types
        {
            // Builds a fresh dictionary on each read; Twilio is the only binding.
            get
            {
                return new Dictionary<SMSTypes, TypeBinding<IMFASMSVerify>>()
                {
                    {SMSTypes.Twilio,Bind.To<TwilioProvider>()},
                };
            }
        }
    }
}
