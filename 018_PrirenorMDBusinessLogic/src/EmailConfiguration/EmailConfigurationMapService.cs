/*
 * Maps the two configuration type keys to mail client bindings for the factory base: SMTPAuth
 * binds SMTPClientAuth and SMTPRelay binds SMTPClient. The facade passes the model's
 * EmailConfigurationType to GetInstance, so that value must be one of these keys.
 */
using Prirenor.MD.BusinessLogic.EmailConfiguration.Interfaces;
using PrireNor.Commons.Clients.SMTP;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;
using System.Collections.Generic;
using Prirenor.Injection;

namespace Prirenor.MD.BusinessLogic.EmailConfiguration
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    internal class EmailConfigurationMapService : FactoryBase<string, IMailClient>, IEmailConfigurationSMTP
    {

        public EmailConfigurationMapService(IDependencyInjector injector) : base(injector)
        {
        }

        protected override Dictionary<string, Bind.TypeBinding<IMailClient>> Types
        {
            get
            {
                // A new dictionary is built on every read of Types.
                return new Dictionary<string, Bind.TypeBinding<IMailClient>> {
                { "SMTPAuth", Bind.To<SMTPClientAuth>() },
                { "SMTPRelay", Bind.To<SMTPClient>() }
            };
            }
        }
    }
}
