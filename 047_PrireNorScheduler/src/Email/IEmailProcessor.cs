/*
 * Abstract contract that turns one stored integration email into an EmailInfo. It carries a nested
 * locator type for resolving the implementation.
 */
using Prirenor.BusinessEntities.Integration;
using PrireNor.Web.Interfaces.Integration.Messaging;
using Prirenor.Injection;
using Prirenor.UtilCommon.Scheduler.VOs;

namespace PrireNor.Scheduler.Email
{
    public abstract class IEmailProcessor
    {
        public abstract EmailInfo ProcessEmail(EMailIntegrationData emaildata);

        public class EmailProcessorServiceServiceLocator : Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IEmailProcessor> { }
    }
}
