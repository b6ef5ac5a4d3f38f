/*
 * Maps each EmailTypes value to the IMFAEmailVerify class bound for it, SMTPServer or SendGrid.
 * EmailProvider asks this factory for the SMTPServer entry through GetInstance.
 */
using PrireNor.Authentication.Authenticator.MFA.Model;
using PrireNor.Authentication.Authenticator.MFA.Providers.Email.SubTypes;
using Prirenor.Injection;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;
using System.Collections.Generic;

namespace PrireNor.Authentication.Authenticator.MFA.Providers.Email
{
    // Create a factory for sub types implementations
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    internal class EmailSubTypesFactory : FactoryBase<EmailTypes, IMFAEmailVerify>, IEmailSubTypesFactory
    {
        public EmailSubTypesFactory(IDependencyInjector injector) : base(injector)
        {
        }

        /// <summary>
        /// A new dictionary is built on every read. The collection initializer uses Add, so adding
        /// a duplicate key would throw ArgumentException.
        /// </summary>
        protected override Dictionary<EmailTypes, Bind.TypeBinding<IMFAEmailVerify>> Types
        {
            get
            {
                return new Dictionary<EmailTypes, Bind.TypeBinding<IMFAEmailVerify>>
                {
                    {EmailTypes.SMTPServer, Bind.To<SMTPServer>()},
                    {EmailTypes.SendGrid, Bind.To<SendGrid>()},
                };
            }
        }
    }
}
