using System.Collections.Generic;
using Prirenor.Injection;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;
using Prirenor.MD.BusinessLogic.EmailIntegration;
using Prirenor.MD.BusinessLogic.EmailIntegration.Interfaces;

namespace PrireNor.Interop.EmailServices
{
    /// <summary>
    /// The mailbox connector of each e-mail protocol (the setting EmailIntegrationConnectionType
    /// names it). Only POP3 has a connector; another protocol is not found.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class EmailProtocolFactory : FactoryBase<EmailProtocol, IEmailProtocolConnector>, IEmailProtocolFactory
    {
        public EmailProtocolFactory(IDependencyInjector injector) : base(injector)
        {
        }

        protected override Dictionary<EmailProtocol, Bind.TypeBinding<IEmailProtocolConnector>> Types
        {
            get
            {
                return new Dictionary<EmailProtocol, Bind.TypeBinding<IEmailProtocolConnector>>
                {
                    { EmailProtocol.POP3, Bind.To<Pop3Connector>() },
                };
            }
        }
    }
}
